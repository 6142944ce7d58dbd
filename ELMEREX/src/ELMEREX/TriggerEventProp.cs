/*
 * Plays the trigger of an event prop on the face where the acting player stands. It finds the face
 * from the player's square and face id and checks that the face's event item matches the prop id
 * in args[0]. It then plays the prop's configured trigger effect, animation and sound. A missing
 * face or a mismatched item ends the effect with nothing played.
 */
using UnityEngine;
using System.Collections.Generic;
using protobuf;

namespace ELMEREX
{
    public class TriggerEventProp : EffectBase
    {
        public TriggerEventProp(protobuf.pbFightEffect fe) : base(fe)
        {
        }


        public override void Logic()
        {
            Layer layer = RubikMgr.Instance.RubikInstance.GetLayer(myPlayer.RoleData.square_id.Value);
            Face face = null;
            // The face comes from the acting player's own square and face id, not the target's.
            face = layer.GetFace(myPlayer.FaceId);
            
            if (face == null)
            {
                Dispose();
                return;
            }

            // The event item on the face must equal args[0]; otherwise nothing is played and the
            // effect is disposed.
            if ( face.EventItemId != fightEffect.args[0])
            {
                string str = string.Empty;
                FightPresent fightPresent = PresenterMgr.Instance.GetPresenter<FightPresent>("fight");
                FightModel fightModel = fightPresent.GetModel();
                str += "ID:" + fightModel.FightID;
                if (myPlayer != null)
                {
                    str += "触发者是："+myPlayer.RoleData.nickname;
                }
                if(oppPlayer != null)
                {
                    str += "受击者是：" + oppPlayer.RoleData.nickname;
                }
                if(cmd != null)
                {
                    str += "该事件的类型是：" + cmd.act.GetValueOrDefault();
                    str += "广播序号：" + fightModel.RubikCube.seq.GetValueOrDefault() + "回合数：" + fightModel.RubikCube.round.GetValueOrDefault();
                }
                Dispose();
                return;
            }

            config_event_prop eventProp = Data.Event_props[fightEffect.args[0]];
            string effectName = Data.Event_props[fightEffect.args[0]].trigger_effect;
            // An empty trigger_effect plays no particle effect.
            if (!string.IsNullOrEmpty(eventProp.trigger_effect))
                face.PlayerEffect(effectName);

            // With a trigger animation, the animator under the face's event object plays it and
            // TriggerEventItem gets false; without one it gets true.
            if (!string.IsNullOrEmpty(eventProp.trigger_animate))
            {
                face.GetEventGO(fightEffect.args[0]).GetComponentInChildren<Animator>().Play(eventProp.trigger_animate);
                face.TriggerEventItem(false);
            }
            else
                face.TriggerEventItem(true);

            // The prop's sound plays in both cases.
            SoundMgr.Instance.PlaySoundEffect(Data.Event_props[fightEffect.args[0]].sound_id);
        }

        public override void Dispose()
        {
            base.Dispose();
        }
    }
}
