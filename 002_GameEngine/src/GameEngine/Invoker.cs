/*
 * Runs callbacks after a delay, measured against Core.TotalTimeElapsed. Scheduling wraps the
 * delegate, and any argument, in a DelayedInvoke that fixes an absolute target time at creation.
 * Update, called as an IUpdate, runs each entry whose time has passed and removes it from the
 * list. Parameterless and one-argument delegates share the same base class and list.
 */
using System.Collections.Generic;
using Xen;

namespace GameEngine
{
    public class Invoker : IUpdate
    {
        private readonly List<DelayedInvoke> _invokeList;

        public Invoker()
        {
            _invokeList = new List<DelayedInvoke>();
        }

        public UpdateFrequency Update(UpdateState state)
        {
            for (int i = 0; i < _invokeList.Count; i++)
            {
                var invoke = _invokeList[i];
                // Strictly greater, so an entry runs only once total time has moved past its
                // target, never in the same instant it was scheduled for.
                if (Core.TotalTimeElapsed > invoke.TargetTime)
                {
                    // The callback runs before removal; if it schedules another invoke, that entry
                    // is appended at the end, so index i still points at this one and the loop
                    // reaches the new entry this pass.
                    invoke.DoInvoke();
                    _invokeList.RemoveAt(i);
                    // Steps back so the element shifted into slot i by RemoveAt is not skipped.
                    i--;
                }
            }

            return UpdateFrequency.VariableTimeStep;
        }

        public void DelayedInvoke(float delay, SimpleDelegate method)
        {
            var invoker = new SimpleDelayedInvoke(delay, method);
            _invokeList.Add(invoker);
        }

        public void DelayedInvoke(float delay, ParameteredDelegate method, object parameter)
        {
            var invoker = new ParameteredDelayedInvoke(delay, method, parameter);
            _invokeList.Add(invoker);
        }
    }

    abstract class DelayedInvoke
    {
        public float TargetTime;

        protected DelayedInvoke(float delay)
        {
            // The target is absolute, so later changes to the delay variable have no effect.
            TargetTime = Core.TotalTimeElapsed + delay;
        }

        public abstract void DoInvoke();
    }

    class SimpleDelayedInvoke : DelayedInvoke
    {
        readonly SimpleDelegate _simpleDelegate;

        public SimpleDelayedInvoke(float delay, SimpleDelegate simpleDelegate)
            : base(delay)
        {
            _simpleDelegate = simpleDelegate;
        }

        public override void DoInvoke()
        {
            _simpleDelegate.Invoke();
        }
    }

    class ParameteredDelayedInvoke : DelayedInvoke
    {
        readonly ParameteredDelegate _parameteredDelegate;
        readonly object _paramter;

        public ParameteredDelayedInvoke(float delay, ParameteredDelegate parameteredDelegate, object parameter)
            : base(delay)
        {
            _parameteredDelegate = parameteredDelegate;
            _paramter = parameter;
        }

        public override void DoInvoke()
        {
            _parameteredDelegate.Invoke(_paramter);
        }
    }
}
