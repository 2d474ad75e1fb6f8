/*
 * Serializable data shapes for account data. They cover a user record with game server fields and
 * a result that holds it with messages. Three variants (name and password, Facebook id and token,
 * device id) each carry partnerId, a ClientInfo, ski and time. There is also a body with userId
 * and zoneName, and a base profile with balances.
 */
using System;
using System.Collections.Generic;
using TELRINIA.Utility;

namespace TELRINIA.Entities
{
    [Serializable]
    public class UserInfo
    {
        public string userId;
        public string username;
        public string displayName;
        public string accessToken;
        public string gameLoginCode;
        public string gameHost;
        public string gamePort;
        public string gameZone;
        public int gameRoomId;
    }

    [Serializable]
    public class SvcUserResult
    {
        /// <summary>
        /// Starts as an empty list, so code can read Count before any data arrives.
        /// </summary>
        public List<string> messages = new List<string>();
        public UserInfo data;
    }

    [Serializable]
    public class UserInfoPost
    {
        public string username;
        public string password;
        public string phoneNumber;
        public string partnerId;
        public ClientInfo clientInfo;
        public string ski;
        public long time;
    }

    [Serializable]
    public class UserInfoFB
    {
        public string fbSocialId;
        public string fbAccessToken;
        public string fbDisplayName;
        public string fbAvatar;
        public string partnerId;
        public ClientInfo clientInfo;
        public string ski;
        public long time;
    }

    [Serializable]
    public class JsonLoginNow
    {
        public string partnerId;
        public string deviceId;
        public string displayName;
        public string phoneNumber;
        public ClientInfo clientInfo;
        public string ski;
        public long time;
    }

    [Serializable]
    public class LoginCodeJson
    {
        public string userId;
        public string zoneName;
        public ClientInfo clientInfo;
    }

    [Serializable]
    public class BaseUserInfo
    {
        public string userId;
        public string displayName;
        public string avatarUri;
        /// <summary>
        /// Created up front so that StaticData.baseUser.balances.RUB, read by
        /// HUDCanvas.ShowPlayerCash, exists before any server data arrives.
        /// </summary>
        public Balances balances = new Balances();
    }

    [Serializable]
    public class Balances
    {
        public double RUB;
    }
}
