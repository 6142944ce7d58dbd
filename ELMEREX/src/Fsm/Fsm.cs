/*
 * Runs one owner's states by name. The constructor registers every state, where a duplicate name
 * makes Dictionary.Add throw, and only then calls each OnInit. Start enters a first state,
 * ChangeState leaves the current state and enters another, Update forwards elapsed time to the
 * current state, and Shutdown leaves it and destroys all states. IsRunning means a current state
 * is set, so Start and ChangeState throw FSMException in the wrong phase, and FindState throws for
 * unknown names.
 */
global using Fsm;

using System.Collections.Generic;

namespace Fsm
{
    /// <summary>
    /// A state machine over named states. It runs from Start until it is destroyed; Update ticks the
    /// current state.
    /// </summary>
    public class Fsm<T> : IFsm<T> where T : class
    {
        private readonly string _name;
        private readonly T _owner;
        private readonly Dictionary<string, FsmState<T>> _states = new Dictionary<string, FsmState<T>>();
        private FsmState<T> _currentState;

        public Fsm(string name, T owner, params FsmState<T>[] states)
        {
            _name = name;
            _owner = owner;
            foreach (FsmState<T> state in states)
            {
                _states.Add(state.name, state);
            }
            foreach (FsmState<T> state in states)
            {
                state.OnInit(this);
            }
        }

        public string Name
        {
            get { return _name; }
        }

        public T Owner
        {
            get { return _owner; }
        }

        public FsmState<T> CurrentState
        {
            get { return _currentState; }
        }

        public bool IsRunning
        {
            get { return _currentState != null; }
        }

        public void Start(string stateName)
        {
            if (IsRunning)
            {
                throw new FSMException("FSM '" + _name + "' is already running.", null);
            }
            FsmState<T> state = FindState(stateName);
            // The state is current before OnEnter runs, so OnEnter may call ChangeState; if
            // OnEnter throws, the machine still counts as running.
            _currentState = state;
            state.OnEnter(this);
        }

        /// <summary>
        /// The current state is left even when it is the named one, so a state can restart itself.
        /// The new state is current before its OnEnter runs, so OnEnter may change state again.
        /// </summary>
        public void ChangeState(string stateName)
        {
            if (!IsRunning)
            {
                throw new FSMException("FSM '" + _name + "' is not running.", null);
            }
            FsmState<T> state = FindState(stateName);
            _currentState.OnLeave(this, false);
            _currentState = state;
            state.OnEnter(this);
        }

        public void Update(float elapseSeconds)
        {
            if (_currentState != null)
            {
                _currentState.OnUpdate(this, elapseSeconds);
            }
        }

        internal void Shutdown()
        {
            if (_currentState != null)
            {
                FsmState<T> state = _currentState;
                // The current state is cleared before OnLeave runs with true, so IsRunning is
                // false there and a ChangeState from that OnLeave throws.
                _currentState = null;
                state.OnLeave(this, true);
            }
            foreach (FsmState<T> state in _states.Values)
            {
                // OnDestroy runs for every state, the one just left included; after the clear, any
                // later Start throws from FindState.
                state.OnDestroy(this);
            }
            _states.Clear();
        }

        private FsmState<T> FindState(string stateName)
        {
            FsmState<T> state;
            if (!_states.TryGetValue(stateName, out state))
            {
                throw new FSMException("FSM '" + _name + "' has no state '" + stateName + "'.", null);
            }
            return state;
        }
    }
}
