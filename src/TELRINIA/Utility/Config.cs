/*
 * Holds app-wide settings as static fields rather than constants, so other code can overwrite them
 * at runtime; the default server hosts point at the local machine.
 */
using UnityEngine;

namespace TELRINIA.Utility
{
    public class Config
    {
        public static Color HIGHLIGHT_COLOR = new Color(1f, 0.84f, 0f);

        public static string KW_CONTACT_EMAIL = string.Empty;
        public static string KW_CONTACT_PHONE = string.Empty;
        public static string KW_FANPAGE = string.Empty;

        public static string URL_MAIN_API = "http://127.0.0.1:18080/";
        public static string URL_BLAZE_API = "http://127.0.0.1:18081/";
        public static string URL_BUNDLE = "http://127.0.0.1:18080/bundles/";

        public static string SFS_DEFAULT_HOST = "127.0.0.1";
        public static int SFS_DEFAULT_TCP_PORT = 9933;
        public static string SFS_INIT_ZONE = "InitZone";

        /// <summary>
        /// PLATFORM and PARTNER are copied into each new ClientInfo.buildInfo, so changing them
        /// affects only instances created afterwards.
        /// </summary>
        public static string PARTNER = "vuaxeng";
        public static string SKI = "vx";
        public static string SECRET_KEY = "VXSecretKey2017";
        public static string PLATFORM = "android";
    }
}
