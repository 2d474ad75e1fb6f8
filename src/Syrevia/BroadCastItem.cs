/*
 * Declares the data for one scrolling broadcast message and the enums that steer how
 * TextRunnerLoop queues and repeats it.
 */
namespace Syrevia
{
    public enum LifeCycle
    {
        Once,
        Loop,
        Forever
    }

    public enum BroadcastType
    {
        Normal,
        Event
    }

    /// <summary>
    /// Declared low to high, so High &gt; Normal &gt; Low when AddBroadCast compares priorities.
    /// </summary>
    public enum BroadcastPriority
    {
        Low,
        Normal,
        High
    }

    public class BroadCastItem
    {
        public string message;
        public LifeCycle lifeCycle;
        public BroadcastType type;
        public BroadcastPriority priority;
        public string eventId;
        /// <summary>
        /// Read only with LifeCycle.Loop: 0 repeats without end, and n &gt; 0 gives n plays in all.
        /// </summary>
        public int repeat;

        public BroadCastItem(string message, LifeCycle lifeCycle, BroadcastType type, BroadcastPriority priority, string eventId = "", int repeat = 0)
        {
            this.message = message;
            this.lifeCycle = lifeCycle;
            this.type = type;
            this.priority = priority;
            this.eventId = eventId;
            this.repeat = repeat;
        }
    }
}
