// Stand-in for Unity's events: a scene wires each call as a script and its method, as a scene file holds it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public abstract class UnityEventBase
    {
        List<(Component target, string method, object argument)> calls = new List<(Component, string, object)>();

        /// <summary>
        /// The method gets the argument given here, or else the event's own value if it takes one.
        /// </summary>
        public void AddPersistentListener(Component target, string method, object argument = null) => calls.Add((target, method, argument));

        /// <summary>
        /// A copied object's event calls into the copy where its targets were copied with it.
        /// </summary>
        internal UnityEventBase Copy(Dictionary<Object, Object> map)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType());
            copy.calls = calls.Select(c => (map.TryGetValue(c.target, out var target) ? (Component)target : c.target, c.method, c.argument)).ToList();
            return copy;
        }

        protected void Call(object value)
        {
            foreach (var (target, method, argument) in calls.Where(c => c.target).ToList())
            {
                var arg = argument ?? value;

                if (arg == null || !Engine.Call(target, method, arg))
                {
                    Engine.Call(target, method);
                }
            }
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void Invoke() => Call(null);
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        Action<T0> listeners;

        public void AddListener(Action<T0> call) => listeners += call;

        public void Invoke(T0 value)
        {
            Call(value);
            listeners?.Invoke(value);
        }

        /// <summary>
        /// A widget's value: a change is kept, then told.
        /// </summary>
        internal void Change(ref T0 field, T0 value)
        {
            if (!EqualityComparer<T0>.Default.Equals(field, value))
            {
                field = value;
                Invoke(value);
            }
        }
    }
}
