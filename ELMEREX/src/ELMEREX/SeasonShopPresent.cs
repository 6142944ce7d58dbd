/*
 * A season shop presenter whose Open always succeeds and that adds nothing else.
 */
namespace ELMEREX
{
    public class SeasonShopPresent : Presenter
    {
        public override bool Open()
        {
            return true;
        }
    }
}
