// Stands in for the Windows Phone SDK's scheduler (Microsoft.Phone.Scheduler): registered actions
// are kept by name, and the host invokes an agent and learns when it has notified completion.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Microsoft.Phone.Scheduler
{
    public abstract class ScheduledAction
    {
        public string Name { get; private set; }

        protected ScheduledAction(string name)
        {
            Name = name;
        }
    }

    public abstract class ScheduledTask : ScheduledAction
    {
        public string Description { get; set; }

        protected ScheduledTask(string name) : base(name)
        {
        }
    }

    public sealed class PeriodicTask : ScheduledTask
    {
        public PeriodicTask(string name) : base(name)
        {
        }
    }

    public static class ScheduledActionService
    {
        private static readonly Dictionary<string, ScheduledAction> _actions = new Dictionary<string, ScheduledAction>();

        public static void Add(ScheduledAction action)
        {
            lock (_actions)
            {
                if (_actions.ContainsKey(action.Name))
                {
                    throw new InvalidOperationException("An action named " + action.Name + " is already scheduled.");
                }

                _actions.Add(action.Name, action);
            }
        }

        public static ScheduledAction Find(string name)
        {
            lock (_actions)
            {
                ScheduledAction action;
                return _actions.TryGetValue(name, out action) ? action : null;
            }
        }

        public static void Remove(string name)
        {
            lock (_actions)
            {
                if (!_actions.Remove(name))
                {
                    throw new InvalidOperationException("No action named " + name + " is scheduled.");
                }
            }
        }
    }

    public abstract class BackgroundAgent
    {
        internal TaskCompletionSource<object> Completion = new TaskCompletionSource<object>();

        protected void NotifyComplete()
        {
            Completion.TrySetResult(null);
        }
    }

    public abstract class ScheduledTaskAgent : BackgroundAgent
    {
        protected virtual void OnInvoke(ScheduledTask task)
        {
        }

        /// <summary>
        /// Host member: invokes the agent for task, as the phone does when the task is due. The
        /// result completes when the agent calls NotifyComplete.
        /// </summary>
        public Task Invoke(ScheduledTask task)
        {
            Completion = new TaskCompletionSource<object>();
            var completion = Completion.Task;
            OnInvoke(task);
            return completion;
        }
    }
}
