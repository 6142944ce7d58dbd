/*
 * Shows an event prop being generated on a cube face, then hands the rest of the batch to the
 * effect manager. ParseData takes the leading CreateEventProp effect off eData and runs Exec. Exec
 * either triggers the face's existing item (args[2] is 0) or plays the configured generate effect
 * and schedules SyncAnimation 0.3 seconds later. SyncAnimation creates the item and plays its
 * generate animation. SyncOtherEffect then forwards the remaining effects, after 0.8 seconds or at
 * once when no animation is configured. isFinish is set when Exec returns, before the timed steps
 * run.
 */
using UnityEngine;
namespace ELMEREX
{
	/// <summary>
	/// 生成活动道具效果
	/// </summary>
    public class CreateEventPropCommandEffect : CommandEffectBase
    {
        /// <summary>
        /// effect, fightEff and face are kept as fields because the timer callbacks read them after
        /// Exec has returned.
        /// </summary>
        GameObject effect;
        protobuf.pbFightEffect fightEff;
        GameObject eventItem;
        Face face;
        public CreateEventPropCommandEffect(CommandEffType type) : base(type)
        {

        }

        public override void Exec(protobuf.pbFightEffect data)
        {
            fightEff = data;
            Layer layer = RubikMgr.Instance.RubikInstance.GetLayer(data.args[0]);
            face = layer.GetFace(data.args[1]);
            config_event_prop config_event = null;
            string effectName = null;
            // args[0] selects the layer, args[1] the face and args[2] the prop id. With a prop id
            // of 0 no timer is registered, so SyncOtherEffect does not run on this path.
            if (data.args[2] == 0)
            {
                face.TriggerEventItem(true);
            }
            else
            {
                // If the prop id is missing from Event_props, or its generate_effect is empty, no
                // visual is loaded, but SyncAnimation is still scheduled.
                if (Data.Event_props.TryGetValue(data.args[2], out config_event))
                {
                    effectName = config_event.generate_effect;
                }
                else
                {
                    //do nothing
                }
                if (!string.IsNullOrEmpty(effectName))
                {
                    effect = ResourceManager.Instance.LoadGameObject("effect/" + effectName, effectName);
                    effect.transform.position = face.ItemSurfacePos;
                    RubikUtils.RotateGameobject(effect, layer.Axis);
                }
                TimeManager.Instance.GetTimer("createpropsync1").RegistCallBack(0.3f, 1, SyncAnimation);
            }
            isFinish = true;
        }

        /// <summary>
        /// 第一个命令必须是生成活动道具
        /// </summary>
        public override void ParseData()
        {
            // eData[0] is read directly, so eData must hold at least one effect. Any other leading
            // type ends the command without running anything.
            if(eData[0].type.Value != (int)CommandEffType.CreateEventProp)
            {
                isFinish = true;
                return;
            }
            protobuf.pbFightEffect apply = eData[0];
            // The effect is removed before Exec so that SyncOtherEffect cannot forward it a second
            // time.
            eData.RemoveAt(0);
            this.Exec(apply);
        }


        public void SyncAnimation(object o = null)
        {
            Layer layer = RubikMgr.Instance.RubikInstance.GetLayer(fightEff.args[0]);
            layer.CreateEventItem(fightEff.args[1], fightEff.args[2]);
            eventItem = face.GetEventGO(0);
            config_event_prop config_event = null;
            // Only a prop with a config continues the chain. With an animation name and an
            // Animator, the rest waits 0.8 s. With no animation name, it goes on at once.
            if (Data.Event_props.TryGetValue(fightEff.args[2], out config_event))
            {
                string animateName = config_event.generate_animate;
                if (!string.IsNullOrEmpty(animateName))
                {
                    if (eventItem != null)
                    {
                        Animator ani = eventItem.GetComponentInChildren<Animator>();
                        if (ani != null)
                        {
                            ani.Play(animateName);
                            TimeManager.Instance.GetTimer("createpropsync2").RegistCallBack(0.8f, 1, SyncOtherEffect);
                        }
                        else
                        {
                            //do nothing
                        }
                    }
                    else
                    {
                        //do nothing
                    }
                }
                else
                {
                    SyncOtherEffect(null);
                }
            }
        }
        void SyncOtherEffect(object o)
        {
            if (eData.Count > 0)
            {
                // The leading effect was already removed in ParseData. This drops one more
                // CreateEventProp if it heads the list, then forwards whatever is left with the
                // Normal source.
                if(eData[0].type.Value == (int)CommandEffType.CreateEventProp)
                {
                    eData.RemoveAt(0);
                }

                if (eData.Count > 0)
                {
                    CommandEffectMgr.Instance.DirectExecEffect(eData, EffectSource.Normal);
                }
            }
        }

        public override void UpdateLogic(float delta)
        {

        }
    }
}
