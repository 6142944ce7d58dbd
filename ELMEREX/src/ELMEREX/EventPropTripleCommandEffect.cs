/*
 * Updates event-prop triples on one layer from a single effect. args[0] names the layer, and each
 * later argument with an odd value is passed to UpdateEventPropTriple, while even values are
 * skipped. For args [2, 1, 4, 7], layer 2 is updated at positions 1 and 7, and the command
 * finishes at once.
 */
using UnityEngine;
namespace ELMEREX
{
    public class EventPropTripleCommandEffect : CommandEffectBase
    {
        public EventPropTripleCommandEffect(CommandEffType type) : base(type)
        {

        }

        public override void Exec(protobuf.pbFightEffect data)
        {
            HandleTripleProp(data);
        }
   
        public void HandleTripleProp(object o = null)
        {
            protobuf.pbFightEffect data = null;

            if(o != null)
            {
                data = o as protobuf.pbFightEffect;
            }

            int num = data.args.Count;
            int layer = data.args[0];
            for (int i = 1; i < num;++i)
            {
                int pos = data.args[i];
                if(pos % 2 == 1)
                {
                    RubikMgr.Instance.RubikInstance.UpdateEventPropTriple(layer, pos);
                }
            }
            isFinish = true;
        }
    }
}
