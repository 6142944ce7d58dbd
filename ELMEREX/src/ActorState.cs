/// <summary>
/// Values are implicit, from Appear = 0 to Run = 9; inserting a member shifts the later ones.
/// </summary>
public enum ActorState
{
    Appear, 
    Fail, 
    Idle, 
    Move_Left, 
    Move_Right, 
    Skill, 
    Sleep, 
    Start, 
    Win, 
    Run, 
}
