// Stand-in for HutongGames.PlayMaker (PlayMaker visual scripting plug-in): the state machine that runs
// FsmStateAction states. An FSM's graph is an asset that the project doesn't hold; the host or a test
// builds one with AddState/AddTransition. With no states, events are only recorded.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    public sealed class FsmEvent
    {
        public FsmEvent(string name) { Name = name; }
        public string Name { get; }
    }

    public sealed class FsmState
    {
        internal FsmState(string name, FsmStateAction[] actions) { Name = name; Actions = actions; }
        public string Name { get; }
        public FsmStateAction[] Actions { get; }
        internal readonly Dictionary<string, string> Transitions = new Dictionary<string, string>();

        // On the event named eventName, the FSM goes from this state to the state named toState.
        public FsmState AddTransition(string eventName, string toState)
        {
            Transitions[eventName] = toState;
            return this;
        }
    }

    public sealed class Fsm
    {
        // The event PlayMaker sends when every action of the active state has finished.
        public const string FinishedEvent = "FINISHED";

        readonly List<FsmState> states = new List<FsmState>();
        readonly List<string> events = new List<string>();
        FsmState pending;
        bool busy;

        internal Fsm(MonoBehaviour owner) { Owner = owner; }

        public MonoBehaviour Owner { get; }
        public FsmState ActiveState { get; private set; }
        public string ActiveStateName => ActiveState?.Name;
        public IReadOnlyList<string> ReceivedEvents => events;   // every event sent to this FSM, in order

        // The first state added is the start state. Each action is reset, and its variables that the
        // graph asset would hold are made blank, as PlayMaker's editor does when an action is added.
        public FsmState AddState(string name, params FsmStateAction[] actions)
        {
            foreach (var action in actions)
            {
                action.Fsm = this;
                action.Reset();
                foreach (var field in action.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public))
                    if (typeof(NamedVariable).IsAssignableFrom(field.FieldType) && field.GetValue(action) == null)
                        field.SetValue(action, Activator.CreateInstance(field.FieldType));
            }
            var state = new FsmState(name, actions);
            states.Add(state);
            return state;
        }

        internal void Start()
        {
            if (ActiveState == null && states.Count > 0) Go(states[0]);
        }

        public void Event(FsmEvent fsmEvent)
        {
            if (fsmEvent != null) Event(fsmEvent.Name);
        }

        internal void Event(string eventName)
        {
            events.Add(eventName);
            string target;
            if (ActiveState == null || !ActiveState.Transitions.TryGetValue(eventName, out target)) return;
            var next = states.FirstOrDefault(s => s.Name == target);
            if (next != null) Go(next);
        }

        // Actions run in order; an event sent by one of them takes effect once it returns.
        void Go(FsmState next)
        {
            pending = next;
            if (busy) return;
            while (pending != null)
            {
                var state = pending;
                pending = null;
                busy = true;
                if (ActiveState != null)
                    foreach (var action in ActiveState.Actions) action.OnExit();
                ActiveState = state;
                foreach (var action in state.Actions)
                {
                    if (pending != null) break;
                    action.Finished = false;
                    action.OnEnter();
                }
                busy = false;
                if (pending == null) CheckFinished();
            }
        }

        internal void Update()
        {
            if (ActiveState == null) return;
            busy = true;
            foreach (var action in ActiveState.Actions)
            {
                if (pending != null) break;
                if (!action.Finished) action.OnUpdate();
            }
            busy = false;
            if (pending != null) Go(pending);
            else CheckFinished();
        }

        void CheckFinished()
        {
            if (ActiveState != null && ActiveState.Actions.All(a => a.Finished) && ActiveState.Transitions.ContainsKey(FinishedEvent))
                Event(FinishedEvent);
        }
    }

    public abstract class FsmStateAction
    {
        public Fsm Fsm { get; internal set; }
        public bool Finished { get; internal set; }

        public virtual void Reset() { }
        public virtual void OnEnter() { }
        public virtual void OnUpdate() { }
        public virtual void OnExit() { }

        // The action is done: it gets no more OnUpdate until its state is entered again.
        public void Finish() { Finished = true; }

        public Coroutine StartCoroutine(IEnumerator routine) => Fsm.Owner.StartCoroutine(routine);
    }
}
