// Stand-in for the Kochava analytics SDK: Tracker.SendEvent prints one line with the event's type
// and name instead of sending it.
using System;

namespace Kochava
{
    public enum EventType
    {
        View,
        LevelComplete,
        PushOpened,
        AddToCart
    }

    public class Event
    {
        internal readonly EventType type;
        public string name;
        public string level;
        public string itemAddedFrom;
        public string orderId;
        public double ratingValue;

        public Event(EventType type)
        {
            this.type = type;
        }
    }

    public static class Tracker
    {
        public static void SendEvent(Event e)
        {
            Console.WriteLine("event " + e.type + ": " + e.name);
        }
    }
}
