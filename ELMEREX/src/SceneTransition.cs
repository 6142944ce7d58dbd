/// <summary>
/// What the "Transition" scene is loaded for: the game mode to go on with, and for a dungeon its
/// id.
/// </summary>
public class SceneTransition
{
    public static GameMode Mode = GameMode.None;
    public static int id;
}
