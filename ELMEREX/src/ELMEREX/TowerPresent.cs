namespace ELMEREX
{
    /// <summary>
    /// Presenter with no state of its own. Open always succeeds.
    /// </summary>
    public class TowerPresent : Presenter
    {
        public override bool Open()
        {
            return true;
        }
    }
}
