// Stand-in for Opsive's third-person controller Scheduler: runs an action after a delay in game time unless cancelled.
using System;
using UnityEngine;

namespace Opsive.ThirdPersonController
{
    public class ScheduledEvent
    {
        internal Action action;
        internal bool cancelled;
    }

    public class Scheduler : MonoBehaviour
    {
        public static ScheduledEvent Schedule(float delay, Action action)
        {
            var e = new ScheduledEvent { action = action };
            EngineHost.After(delay, () => { if (!e.cancelled) e.action(); });
            return e;
        }

        public static void Cancel(ref ScheduledEvent scheduledEvent)
        {
            if (scheduledEvent != null) scheduledEvent.cancelled = true;
            scheduledEvent = null;
        }
    }
}
