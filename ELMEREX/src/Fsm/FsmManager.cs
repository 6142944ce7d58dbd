using System.Collections.Generic;

namespace Fsm
{
    /// <summary>
    /// Creates and destroys state machines, keyed by owner type and name. Each machine is ticked by
    /// its owner.
    /// </summary>
    public class FsmManager
    {
        private static FsmManager _instance;

        public static FsmManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new FsmManager();
                }
                return _instance;
            }
        }

        private readonly Dictionary<string, object> _fsms = new Dictionary<string, object>();

        /// <summary>
        /// A machine left over under the same owner type and name (its owner was never destroyed)
        /// is shut down and replaced.
        /// </summary>
        public Fsm<T> CreateFsm<T>(string name, T owner, params FsmState<T>[] states) where T : class
        {
            string key = GetKey<T>(name);
            object old;
            if (_fsms.TryGetValue(key, out old))
            {
                _fsms.Remove(key);
                ((Fsm<T>)old).Shutdown();
            }
            Fsm<T> fsm = new Fsm<T>(name, owner, states);
            _fsms.Add(key, fsm);
            return fsm;
        }

        public bool DestroyFsm<T>(IFsm<T> fsm) where T : class
        {
            if (fsm == null)
            {
                return false;
            }
            string key = GetKey<T>(fsm.Name);
            object registered;
            if (!_fsms.TryGetValue(key, out registered) || registered != fsm)
            {
                return false;
            }
            _fsms.Remove(key);
            ((Fsm<T>)fsm).Shutdown();
            return true;
        }

        private static string GetKey<T>(string name)
        {
            return typeof(T).FullName + "." + name;
        }
    }
}
