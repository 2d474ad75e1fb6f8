// Stand-in for SmartFoxServer 2X's events (Sfs2X.Core): the event names the scripts listen to and the event with its parameters.
using System.Collections.Generic;

namespace Sfs2X.Core
{
    public delegate void EventListenerDelegate(BaseEvent evt);

    public class BaseEvent
    {
        public BaseEvent(string type, Dictionary<string, object> parameters)
        {
            Type = type;
            Params = parameters;
        }

        public string Type { get; private set; }
        public Dictionary<string, object> Params { get; private set; }
    }

    /// <summary>
    /// Only six event names are defined here; the real SFSEvent has many more, such as LOGOUT.
    /// </summary>
    public class SFSEvent : BaseEvent
    {
        public const string CONNECTION = "connection";
        public const string CONNECTION_LOST = "connectionLost";
        public const string LOGIN = "login";
        public const string LOGIN_ERROR = "loginError";
        public const string ROOM_JOIN = "roomJoin";
        public const string EXTENSION_RESPONSE = "extensionResponse";

        public SFSEvent(string type, Dictionary<string, object> parameters) : base(type, parameters)
        {
        }
    }
}
