/*
 * TriggerMgr is a lazily created singleton holding the Trigger objects of the current level.
 * InitTriggers builds them from config rows, finishes the first id and activates that trigger's
 * relations. Each call to InitRelationTrigger replaces the local active list and adds to the
 * global one. UpdateLogic polls every unfinished non-event trigger in _allTriggers.
 * TryTriggerByEvent clears pass flags and then passes the event id to the two active lists.
 * Lookups by id scan the list and stop at the first match.
 */
using System.Collections.Generic;
using fastJSON;

namespace ELMEREX
{
    /// <summary>
    /// 所有 **局部** 触发器
    /// </summary>
    public class TriggerMgr
    {
        /// <summary>
        /// Tip key read and then cleared by ExecLevelFail.Exec.
        /// </summary>
        public string failTipContext;
        private static TriggerMgr _instance = null;

        public static TriggerMgr Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new TriggerMgr();
                }
                return _instance;
            }
        }


        //所有的触发器
        private List<Trigger> _allTriggers = new List<Trigger>();
        //只是局种的触发器
        private List<Trigger> _curTriggers = new List<Trigger>();
        //局间的触发器
        private List<Trigger> _curGlobleTriggers = new List<Trigger>();

        public void UpdateLogic(float delta)
        {
            // Polls across all triggers, not just the active lists; event triggers are left to
            // TryTriggerByEvent.
            for (int i = 0; i < _allTriggers.Count; i++)
            {
                if (!_allTriggers[i].isFinish && !_allTriggers[i].IsEventTrigger())
                {
                    _allTriggers[i].UpdateLogic(delta);
                }
            }
        }

        /// <summary>
        /// 初始化触发器
        /// </summary>
        /// <param name="data"></param>
        /// <param name="firstid"></param>
        public void InitTriggers(List<config_level_content> data, int firstid)
        {
            // New triggers are appended to any already held; Clear is what empties _allTriggers.
            for (int i = 0; i < data.Count; i++)
            {
                Trigger trigger = new Trigger();
                trigger.Init(data[i]);
                _allTriggers.Add(trigger);
            }
            for (int i = 0; i < _allTriggers.Count; i++)
            {
                // The matching trigger is marked as fired without running its result, and its
                // relations become the active set. If no id matches, no active set is built.
                if (_allTriggers[i].ID == firstid)
                {
                    _allTriggers[i].Finish();
                    if (_allTriggers[i].ContentConfig.relations != null)
                        InitRelationTrigger(_allTriggers[i]);
                    break;
                }
            }
        }

        /// <summary>
        /// Clears only the local list; global ones accumulate across calls, each trigger added only
        /// once.
        /// </summary>
        public void InitRelationTrigger(Trigger triger)
        {
            _curTriggers.Clear();

            // Each relation id maps to the first trigger with that id. Ids with no trigger are
            // ignored.
            for (int i = 0; i < triger.ContentConfig.relations.Length; i++)
            {
                for (int j = 0; j < _allTriggers.Count; j++)
                {
                    if (triger.ContentConfig.relations[i] == _allTriggers[j].ID)
                    {
                        if (_allTriggers[j].Globle)
                        {
                            if (!_curGlobleTriggers.Contains(_allTriggers[j]))
                            {
                                _curGlobleTriggers.Add(_allTriggers[j]);
                            }
                        }
                        else
                        {
                            _curTriggers.Add(_allTriggers[j]);
                        }

                        break;
                    }
                }
            }
        }

        public int GetLevelCount()
        {
            int result = 0;
            for (int i = 0; i < _allTriggers.Count; i++)
            {
                // Counts exact ExecSetLevel results, so each level-setup trigger adds one.
                if (_allTriggers[i].func.GetType() == typeof(ExecSetLevel))
                {
                    result++;
                }
            }
            return result;
        }

        public void Clear()
        {
            _allTriggers.Clear();
        }

        /// <summary>
        /// Only the first trigger with this id is passed.
        /// </summary>
        public void PassTrigger(int id)
        {
            for (int i = 0; i < _allTriggers.Count; i++)
            {
                if (_allTriggers[i].ID == id)
                {
                    _allTriggers[i].Pass();
                    break;
                }
            }
        }

        public void ExecTrigger(int id)
        {
            for (int i = 0; i < _allTriggers.Count; i++)
            {
                if (_allTriggers[i].ID == id)
                {
                    // Reset clears the finished state, so even once-only triggers can fire again,
                    // still subject to pass, conditions and pre-triggers.
                    _allTriggers[i].Reset();
                    _allTriggers[i].ProcessTrigger();

                    // The active set switches to this trigger's relations whether or not it fired.
                    if (_allTriggers[i].ContentConfig.relations != null && _allTriggers[i].ContentConfig.relations.Length > 0)
                    {
                        InitRelationTrigger(_allTriggers[i]);
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// An unknown id returns false, so pre-triggers that refer to it never count as done.
        /// </summary>
        public bool IsTriggerred(int id)
        {
            for (int i = 0; i < _allTriggers.Count; i++)
            {
                if (_allTriggers[i].ID == id)
                {
                    return _allTriggers[i].Triggerred;
                }
            }
            return false;
        }

        public void ResetTrigger(int id)
        {
            for (int i = 0; i < _allTriggers.Count; i++)
            {
                if (_allTriggers[i].ID == id)
                {
                    _allTriggers[i].Reset();
                    break;
                }
            }
        }

        public void TryTriggerByEvent(int eventid)
        {
            // Pass flags are cleared before dispatch for every trigger whose pre-triggers are
            // done, including those with none. A trigger passed by another can fire again on this
            // event.
            for (int i = 0; i < _allTriggers.Count; i++)
            {
                if (_allTriggers[i].PreTriggerDone())
                {
                    _allTriggers[i].ResetPass();
                }
            }

            // Local triggers are processed before global ones, so a local firing that passes a
            // global trigger blocks it in this same call.
            for (int i = 0; i < _curTriggers.Count; i++)
            {
                _curTriggers[i].ProcessTriggerByEvent(eventid);
            }
            for (int i = 0; i < _curGlobleTriggers.Count; i++)
            {
                _curGlobleTriggers[i].ProcessTriggerByEvent(eventid);
            }
        }
    }
}
