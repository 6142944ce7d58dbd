/*
 * Presenter with an AutoFight flag and typed access to its model as SeasonModel. Open always
 * returns true.
 */
namespace ELMEREX
{
    public class SeasonPresent : Presenter
    {
        public bool AutoFight;
        public override bool Open()
        {
            return true;
        }

        public SeasonModel GetModel()
        {
            return model as SeasonModel;
        }
    }
}
