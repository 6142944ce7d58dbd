/*
 * Plays a move command step by step. Parse splits the command's effects into one group per Walk
 * entry; Update watches the running group and, once every effect in it is complete, clears it,
 * fires finishAction when no group is queued, fires stepAction, and calls player.CheckToMove. The
 * next group starts only when NextLogic is called. Because Update is overridden, an empty
 * allEffect does not dispose this object.
 */
using System.Collections.Generic;
using UnityEngine;
using protobuf;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Events;

namespace ELMEREX
{
    public class WalkEffect : FightEffectBase
    {
        private bool _finish = false;
        public UnityAction stepAction;
        public UnityAction finishAction;
        public WalkEffect(){}

        public override void Init(string name, pbFightCmd cmd, bool _parse = true)
        {
            base.Init(name, cmd, _parse);
        }

        public override void Update(float delta){
            if (allEffect.Count > 0){
                // Assumed finished, then reset by any effect that is not yet complete.
                _finish = true;
                for (int i = 0; i < allEffect.Count; i++){
                    allEffect[i].Update(delta);
                    if (!allEffect[i].IsComplete){
                        _finish = false;
                    }
                }

                if (_finish){
                    // On the last step, finishAction fires before stepAction.
                    if (!CheckHaveNextEffect()){
                        AllStepFinish();
                    }
                    allEffect.Clear();
                    StepFinish();
                    player.CheckToMove();
                }
            }
        }
		
        /// <summary>
        /// step is not read; the call moves the front queued group into allEffect when one remains.
        /// </summary>
        public void NextLogic(int step)
        {
            if (allFightEffect.Count > 0){
                NextEffectList();
            }
        }

        public override void Parse()
        {
            // The leading passive block is consumed first, so the loop below sees only the
            // remaining entries.
            HandleEffectHead();
            List<pbFightEffect> list = fightEffectCmd.effect_list.list;
            List<pbFightEffect> propseffectlist = null;
            List<EffectBase> elist = null;
            PassiveEffect pse = null;
            for (int i = 0; i < list.Count; i++){
                // Each Walk entry opens a new group; the previous group's raw entries go to its
                // first effect, the Walk. Example: [Walk1, Hurt, Walk2] gives groups [Walk1, Hurt]
                // and [Walk2], and Walk1's effect receives the Walk1 and Hurt entries.
                if (list[i].type == (int)FightEffType.Walk){
                    if(propseffectlist != null){
                        elist[0].SetData(propseffectlist);
                    }
                    propseffectlist = new List<pbFightEffect>();
                    elist = new List<EffectBase>();
                    allFightEffect.Add(elist);
                }

                // Requires the list to start with a Walk entry, since only a Walk entry creates
                // these lists.
                propseffectlist.Add(list[i]);
                // Scans the whole list each time, removing any passive runs, and passes the run
                // still open, if any, to the new effect.
                pse = HandlePassiveEffect(list);
                elist.Add(HandleCmd(list[i], new object[] { pse }));
            }
            if(propseffectlist != null){
                elist[0].SetData(propseffectlist);
            }
        }

        public void AddStepAction(UnityAction ua){
            stepAction += ua;
        }

        public void RemoveStepAction(UnityAction ua){
            stepAction -= ua;
        }

        public void AddFinishAction(UnityAction ua){
            finishAction += ua;
        }

        public void RemoveFinishAction(UnityAction ua){
            finishAction -= ua;
        }
        
        private void StepFinish(){
            stepAction?.Invoke();
        }
        private void AllStepFinish(){
            finishAction?.Invoke();
        }
    }
}
