/*
 * Serializable data classes for news, events with time frames, and jackpot events. Unity
 * serialization such as JsonUtility matches public fields by exact name, so a renamed field stops
 * receiving its value.
 */
using System;

namespace TELRINIA.Entities
{
    [Serializable]
    public class NewsItem
    {
        public string title;
        public string content;
    }

    [Serializable]
    public class EventInfo
    {
        public string id;
        public string title;
        public string content;
        public string image;
        public string url;
        public string eventType;
        public int priority;
        public EventData eventData;
    }

    [Serializable]
    public class EventData
    {
        public double fromTime;
        public double toTime;
        public EventConfigData cfgData;
    }

    [Serializable]
    public class EventConfigData
    {
        /// <summary>
        /// Each time frame holds its begin and end as strings, with its own enabled flag.
        /// </summary>
        public EventTimeFrame[] timeFrames;
    }

    [Serializable]
    public class EventTimeFrame
    {
        public string beginTime;
        public string endTime;
        public bool enabled;
    }

    [Serializable]
    public class JackpotEventInfo
    {
        public string roomName;
        public double betCoin;
        public int value;
        public double startTime;
        public double endTime;
    }
}
