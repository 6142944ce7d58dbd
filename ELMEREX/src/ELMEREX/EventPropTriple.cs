/*
 * Half a second after Logic runs, a one-shot timer callback reads args[0] as a face index and the
 * remaining args as item ids. It updates the triple event prop on that face for each odd id.
 */
using protobuf;

namespace ELMEREX
{
    public class EventPropTriple:EffectBase
    {
        public EventPropTriple(pbFightEffect fe) : base(fe)
        {

        }

        public override void Logic()
        {
            TimeManager.Instance.GetTimer("HandleTripleProp").RegistCallBack(0.5f, 1, HandleTripleProp);
        }

        public void HandleTripleProp(object o = null)
        {
            int layer = fightEffect.args.Count;
            int faceIndex = fightEffect.args[0];
            for (int i = 1; i < layer; i++)
            {
                int itemId = fightEffect.args[i];
                // For args [3, 4, 5, 7], face 3 is updated with items 5 and 7. A negative odd id
                // gives -1 here and is skipped.
                if (itemId % 2 == 1)
                {
                    RubikMgr.Instance.RubikInstance.UpdateEventPropTriple(faceIndex, itemId);
                }
            }
        }
    }
}
