/*
 * Trigger is one level-script rule built from a config_level_content row. Init copies the row's id
 * lists, creates condition and result objects by reflection from type names, and runs
 * ProcessTrigger at once when auto is 1. ProcessTrigger runs the result only when the trigger is
 * neither passed nor finished, its conditions hold and every pre-trigger has fired according to
 * TriggerMgr. A firing marks it triggered, finishes it when once is 1, and asks TriggerMgr to pass
 * the listed ids. TriggerMgr drives it through polling, events, Reset, Finish, Pass and ResetPass.
 */
using System;
using System.Collections.Generic;
using fastJSON;
using protobuf;
using Random = UnityEngine.Random;

namespace ELMEREX
{
    public class Trigger
    {
        private int _id;
        public int ID
        {
            get { return _id; }
        }

        private config_level_content contentConfig;
        public config_level_content ContentConfig
        {
            get { return contentConfig; }
        }

        private List<ICondition> _conditions;
        public List<ICondition> Conditions
        {
            get { return _conditions; }
        }
        private int _conditionlogic;
        private IExecFunc _func;
        private int _once;

        public IExecFunc func
        {
            get { return _func; }
        }

        /// <summary>
        /// While set, ProcessTrigger skips this trigger until Reset clears it.
        /// </summary>
        private bool _isFinish;
        /// <summary>
        /// Set by other triggers through TriggerMgr.PassTrigger; it blocks firing until ResetPass.
        /// </summary>
        private bool _isPass;
        private int _conditionLogic;
        public bool isFinish
        {
            get { return _isFinish; }
        }

        private bool _initialized = false;
        private List<int> _eventtype;
        private List<int> _pretriggers;
        private List<int> _relations;
        private List<int> _passId;

        /// <summary>
        /// Other triggers read this through TriggerMgr.IsTriggerred in their PreTriggerDone checks.
        /// </summary>
        private bool _triggerred;

        public bool Triggerred
        {
            get { return _triggerred; }
        }

        /// <summary>
        /// Decides whether TriggerMgr.InitRelationTrigger puts this trigger in the global list or
        /// the local list.
        /// </summary>
        private bool _globle;


        public bool Globle
        {
            get { return _globle; }
        }

        public void Init(config_level_content data)
        {
            _initialized = true;
            _id = data.id;
            contentConfig = data;
            _once = data.once;
            _globle = data.globle == 1 ? true : false;
            _conditionLogic = data.condition_logic;
            if (data.event_type != null)
                _eventtype = new List<int>(data.event_type);
            else
                _eventtype = new List<int>();

            // relations falls back to an empty list when the row has none.
            if (data.relations != null)
                _relations = new List<int>(data.relations);
            else
                _relations = new List<int>();

            if (data.pre_trigger != null)
                _pretriggers = new List<int>(data.pre_trigger);
            else
                _pretriggers = new List<int>();

            if (data.pass_id != null)
                _passId = new List<int>(data.pass_id);
            else
                _passId = new List<int>();

            //初始化触发条件
            _conditions = new List<ICondition>();
            // Each entry is a type name for Type.GetType. Names that don't resolve, or types that
            // don't implement ICondition, are skipped. condition_param is read at the same index
            // and split on commas, so "3,5" gives {"3","5"}. When condition_param is empty, every
            // condition gets null.
            for (int i = 0; i < data.conditions.Length; i++)
            {
                Type ct = Type.GetType(data.conditions[i]);
                if (ct != null)
                {
                    ICondition con = Activator.CreateInstance(ct) as ICondition;
                    if (con != null)
                    {
                        if (data.condition_param.Length > 0)
                        {
                            con.Init(data.condition_param[i].Split(','));
                        }
                        else
                        {
                            con.Init(null);
                        }
                        _conditions.Add(con);
                    }
                    else
                    {
                        
                    }
                }
                else
                {
                    
                }
            }
            // Same reflection step for the result; if the name doesn't resolve to an IExecFunc,
            // _func stays unset.
            Type t = Type.GetType(data.result_func);
            if (t != null)
            {
                IExecFunc exec = Activator.CreateInstance(t) as IExecFunc;
                if (exec != null)
                {
                    _func = exec;
                    _func.Init(data.result_param);
                }
                else
                {
                    
                }
            }
            else
            {
                
            }
            // When called from TriggerMgr.InitTriggers, this runs before the trigger is added to
            // the manager, so pre-trigger lookups only see triggers created earlier.
            if (data.auto == 1)
            {
                ProcessTrigger();
            }
        }

        /// <summary>
        /// Clears fired and finished state but leaves _isPass as it is.
        /// </summary>
        public void Reset()
        {
            _triggerred = false;
            _isFinish = false;
        }

        /// <summary>
        /// Marks the trigger as fired without running its result, so triggers that list it as a
        /// pre-trigger can proceed.
        /// </summary>
        public void Finish()
        {
            _triggerred = true;
            _isFinish = true;
        }

        public void ResetPass()
        {
            _isPass = false;
        }

        public void Pass()
        {
            _isPass = true;
        }

        /// <summary>
        /// Finishes without setting Triggerred, so dependants' PreTriggerDone still sees it as not
        /// fired.
        /// </summary>
        public void PassNotTrigger()
        {
            _isFinish = true;
        }

        /// <summary>
        /// Because &amp;&amp; short-circuits, conditions are only checked for triggers that are not
        /// passed or finished, and pre-triggers only when conditions hold.
        /// </summary>
        public void ProcessTrigger()
        {
            if (!_isPass && !_isFinish && CheckCondition() && PreTriggerDone())
            {
                _func.Exec();
                _triggerred = true;
                // Without once == 1 the trigger stays eligible and fires again on every later
                // check that passes.
                if (_once == 1)
                {
                    _isFinish = true;
                }
                // Passed triggers are blocked until TriggerMgr.TryTriggerByEvent resets them.
                for (int i = 0; i < _passId.Count; i++)
                {
                    TriggerMgr.Instance.PassTrigger(_passId[i]);
                }
            }
        }

        public void ProcessTriggerByEvent(int eventid)
        {
            if (_eventtype.Contains(eventid))
            {
                ProcessTrigger();
            }
        }

        /// <summary>
        /// TriggerMgr.UpdateLogic skips triggers that have event ids, so those only fire through
        /// events or ExecTrigger.
        /// </summary>
        public bool IsEventTrigger()
        {
            if (_eventtype.Count > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// An empty list counts as done. An id the manager doesn't hold counts as not fired.
        /// </summary>
        public bool PreTriggerDone()
        {
            if (_pretriggers.Count <= 0)
            {
                return true;
            }
            else
            {
                for (int i = 0; i < _pretriggers.Count; i++)
                {
                    if (!TriggerMgr.Instance.IsTriggerred(_pretriggers[i]))
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public void UpdateLogic(float delta)
        {
            if (_initialized)
            {
                ProcessTrigger();
            }
        }

        /// <summary>
        /// With no conditions the result is true. Every Check is called with no early exit. For
        /// results true, false, true, logic 1 (AND) gives false and any other value (OR) gives
        /// true.
        /// </summary>
        private bool CheckCondition()
        {
            if (_conditions.Count <= 0)
            {
                return true;
            }
            else
            {
                if (_conditionLogic == 1)
                {
                    bool result = true;
                    for (int i = 0; i < _conditions.Count; i++)
                    {
                        if (!_conditions[i].Check())
                        {
                            result = false;
                        }
                    }
                    return result;
                }
                else
                {
                    bool result = false;
                    for (int i = 0; i < _conditions.Count; i++)
                    {
                        if(_conditions[i].Check())
                        {
                            result = true;
                        }
                    }
                    return result;
                }
            }
        }
    }
}
