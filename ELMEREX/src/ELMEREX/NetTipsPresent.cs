/*
 * Presenter with no behaviour of its own; Open always succeeds.
 */
namespace ELMEREX
{
    public class NetTipsPresent : Presenter
    {

        public override bool Open()
        {
            return true;
        }
    }
}
