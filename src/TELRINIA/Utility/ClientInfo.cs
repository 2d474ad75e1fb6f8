/*
 * Builds buildInfo by joining Config.PLATFORM, Config.PARTNER and VERSION with '|', reading Config
 * when each instance is created.
 */
using System;

namespace TELRINIA.Utility
{
    [Serializable]
    public class ClientInfo
    {
        public const string VERSION = "1.0.0";

        public string buildInfo = Config.PLATFORM + "|" + Config.PARTNER + "|" + VERSION;

        public override string ToString()
        {
            return buildInfo;
        }
    }
}
