// Stand-in for the Facebook SDK (Facebook.Unity): sign-in stand-in for a settable local profile, no real Facebook.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Facebook.Unity
{
    /// <summary>
    /// Imitates the Facebook SDK locally, answering login and the /me query from the settable
    /// Profile.
    /// </summary>
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod
    {
        GET
    }

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        IDictionary<string, object> ResultDictionary { get; }
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }

        public string TokenString { get; internal set; }
        public string UserId { get; internal set; }
    }

    public class FacebookProfile
    {
        public string Id = "100000000000001";
        public string FirstName = "Stand-in";
        public string LastName = "Player";
        public string PictureUrl = "";
    }

    public static class FB
    {
        public static FacebookProfile Profile = new FacebookProfile();

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn
        {
            get { return AccessToken.CurrentAccessToken != null; }
        }

        private class Result : IResult
        {
            public string Error { get; set; }
            public bool Cancelled { get; set; }
            public IDictionary<string, object> ResultDictionary { get; set; }
        }

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null)
        {
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        public static void ActivateApp()
        {
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<IResult> callback = null)
        {
            // Succeeds at once with a random token and no dialog, unlike the SDK, whose login
            // prompt can be cancelled or fail.
            AccessToken.CurrentAccessToken = new AccessToken { UserId = Profile.Id, TokenString = Guid.NewGuid().ToString("N") };
            callback?.Invoke(new Result { ResultDictionary = new Dictionary<string, object> { { "user_id", Profile.Id }, { "access_token", AccessToken.CurrentAccessToken.TokenString } } });
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IResult> callback = null)
        {
            string[] parts = query.Split('?');
            // Only a logged-in GET /me is answered, using Profile; other queries get an error
            // result, whereas the SDK sends any query to the Graph API.
            if (!IsLoggedIn || method != HttpMethod.GET || parts[0].TrimEnd('/') != "/me")
            {
                callback?.Invoke(new Result { Error = "Unsupported query: " + query, ResultDictionary = new Dictionary<string, object>() });
                return;
            }
            var picture = new Dictionary<string, object> { { "data", new Dictionary<string, object> { { "url", Profile.PictureUrl }, { "is_silhouette", Profile.PictureUrl == "" } } } };
            var me = new Dictionary<string, object> { { "id", Profile.Id }, { "first_name", Profile.FirstName }, { "last_name", Profile.LastName }, { "picture", picture } };
            string fields = parts.Length > 1 ? parts[1].Split('&').Select(p => p.Split('=')).Where(p => p[0] == "fields").Select(p => p.Length > 1 ? p[1] : "").FirstOrDefault() : null;
            if (fields != null)
            {
                var asked = new HashSet<string>(fields.Split(',').Select(f => f.Split('.', '{')[0]));
                me = me.Where(kv => kv.Key == "id" || asked.Contains(kv.Key)).ToDictionary(kv => kv.Key, kv => kv.Value);
            }
            callback?.Invoke(new Result { ResultDictionary = me });
        }
    }
}
