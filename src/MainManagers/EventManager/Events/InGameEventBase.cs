using System;

namespace Controllers.MainManagers.EventManager.Events
{
    /// <summary>
    /// An event of the game world that starts at a time, lasts a while and comes again after a time;
    /// the derived event says of which kind it is and what it does at its start and at its stop.
    /// </summary>
    public abstract class InGameEventBase
    {
        public InGameEvents EventType { get; protected set; }

        protected Action StartEventAction;
        protected Action StopEventAction;

        private readonly TimeSpan _startTime;
        private readonly TimeSpan _eventDuration;
        private readonly TimeSpan _repeatDuration;

        protected InGameEventBase(TimeSpan startTime, TimeSpan eventDuration, TimeSpan repeatDuration)
        {
            _startTime = startTime;
            _eventDuration = eventDuration;
            _repeatDuration = repeatDuration;
        }
    }
}
