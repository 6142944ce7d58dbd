/*
 * Holds scene-wide animator and cube-camera references. They are reached through a static
 * Instance, which the most recently awakened component sets.
 */
using UnityEngine;

public class SceneAnims : MonoBehaviour
{
    public static SceneAnims Instance;

    public Animator SkillCamera;

    [Tooltip("开场动画")]
    public Animator[] Anims;

    [Tooltip("魔方相机")]
    public Camera CubeCamera;

    [Tooltip("回合动画")]
    public Animator TurnAnim;

    [Tooltip("回合背景动画")]
    public Animator TurnBgAnim;

    void Awake()
    {
        Instance = this;
    }
}
