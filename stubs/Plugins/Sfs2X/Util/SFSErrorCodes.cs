// Stand-in for SmartFoxServer 2X's error messages (Sfs2X.Util.SFSErrorCodes): the client's own template for each server error code.
using System.Collections.Generic;

namespace Sfs2X.Util
{
    public static class SFSErrorCodes
    {
        private static readonly Dictionary<int, string> templates = new Dictionary<int, string>();

        public static void SetErrorMessage(int code, string message)
        {
            lock (templates)
            {
                templates[code] = message;
            }
        }

        internal static string GetErrorMessage(int code, string serverMessage, object[] args)
        {
            lock (templates)
            {
                return templates.TryGetValue(code, out string template) ? string.Format(template, args) : serverMessage;
            }
        }
    }
}
