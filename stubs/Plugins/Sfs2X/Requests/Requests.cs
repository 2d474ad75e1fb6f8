// Stand-in for SmartFoxServer 2X's requests (Sfs2X.Requests): each becomes one JSON message line to the server.
using System.Text.Json.Nodes;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;

namespace Sfs2X.Requests
{
    public abstract class BaseRequest
    {
        internal abstract JsonObject ToWire();
    }

    public class LoginRequest : BaseRequest
    {
        private readonly string userName, password, zoneName;
        private readonly ISFSObject parameters;

        public LoginRequest(string userName, string password, string zoneName, ISFSObject parameters)
        {
            this.userName = userName;
            this.password = password;
            this.zoneName = zoneName;
            this.parameters = parameters;
        }

        internal override JsonObject ToWire() => new JsonObject
        {
            ["t"] = "login", ["user"] = userName, ["pass"] = password, ["zone"] = zoneName,
            ["params"] = ((SFSObject)(parameters ?? SFSObject.NewInstance())).ToWire()
        };
    }

    public class LogoutRequest : BaseRequest
    {
        internal override JsonObject ToWire() => new JsonObject { ["t"] = "logout" };
    }

    public class JoinRoomRequest : BaseRequest
    {
        private readonly object id;
        private readonly string pass;

        public JoinRoomRequest(object id, string pass = null)
        {
            this.id = id;
            this.pass = pass;
        }

        /// <summary>
        /// A Room object passed as id sets neither id nor name on the wire here, unlike
        /// SmartFoxServer's JoinRoomRequest, which also accepts a Room.
        /// </summary>
        internal override JsonObject ToWire() => new JsonObject
        {
            ["t"] = "join", ["id"] = id as int?, ["name"] = id as string, ["pass"] = pass
        };
    }

    public class ExtensionRequest : BaseRequest
    {
        private readonly string cmd;
        private readonly ISFSObject parameters;
        private readonly Room room;

        public ExtensionRequest(string cmd, ISFSObject parameters, Room room = null)
        {
            this.cmd = cmd;
            this.parameters = parameters;
            this.room = room;
        }

        internal override JsonObject ToWire() => new JsonObject
        {
            ["t"] = "ext", ["cmd"] = cmd, ["params"] = ((SFSObject)(parameters ?? SFSObject.NewInstance())).ToWire(),
            ["room"] = room?.Id
        };
    }
}
