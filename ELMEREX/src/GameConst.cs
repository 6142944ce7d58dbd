/*
 * Static settings shared across the game: a local-storage key, rotation and tower name lists,
 * frame rate, design resolutions, a resource base address and target kind codes.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameConst 
{
    //玩家的编号存到本地的Key
    public static string PlayerIndexKey = "PlayerIndex";
    /// <summary>
    /// These are static fields, not constants, so any code can reassign them at runtime.
    /// </summary>
    public static List<Vector3> RotList = new List<Vector3>() { new Vector3(0, 180, 0), new Vector3(180, 0, 90), new Vector3(90, 90, -90) };
    public static List<string> TowerName = new List<string>() { "tower_a", "tower_b", "tower_c" };

    public static int TargetFrameRate = 30;

    /// <summary>
    /// The two resolutions have the same size, with width and height swapped.
    /// </summary>
    public static Vector2 DesignResolution1 = new Vector2(1280f, 720f);
    public static Vector2 DesignResolution2 = new Vector2(720f, 1280f);
    public static string ResUrl = "http://resources.example/assets/";

    /// <summary>
    /// The target kinds are numbered 0 to 7 in order.
    /// </summary>
    public static int TargetNone = 0;
    public static int TargetRubik = 1;
    public static int TargetNormalCube = 2;
    public static int TargetAbnormalCube = 3;
    public static int TargetSelfTower = 4;
    public static int TargetEnemyTower = 5;
    public static int TargetSelfPlayer = 6;
    public static int TargetEnemyPlayer = 7;

}
