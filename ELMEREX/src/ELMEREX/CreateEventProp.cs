/*
 * Creates an event item on a layer after a delay. With startTime above 0, Update adds up delta
 * and, once the total passes startTime, runs Logic, which calls CreateEventItem on the layer in
 * args[0] with args[1] and args[2]. Otherwise it updates like any EffectBase.
 */
using protobuf;

namespace ELMEREX
{
    public class CreateEventProp:EffectBase
    {
        public float startTime;
        float time;
        public CreateEventProp(pbFightEffect fe) : base(fe)
        {
        }

        public override bool Update(float delta)
        {
            if(startTime > 0)
            {
                time += delta;
                // With startTime 0.4, Logic runs on the first call where the summed time exceeds
                // 0.4. IsStart is not checked on this path.
                if(time>startTime)
                {
                    Logic();
                    IsComplete = true;
                    Dispose();
                }
            }
            else
            {
                base.Update(delta);   
            }
            return IsComplete;
        }

        public override void Logic()
        {
            RubikMgr.Instance.RubikInstance.GetLayer(fightEffect.args[0]).CreateEventItem(fightEffect.args[1], fightEffect.args[2]);
        }
    }
}
