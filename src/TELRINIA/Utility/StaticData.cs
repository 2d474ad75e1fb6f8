/*
 * Keeps process-wide mutable state as static fields shared by the rest of the program. This covers
 * the signed-in user and balance, scene and login flags, feature switches, sound settings, the
 * broadcast queue, news, events and jackpot data.
 */
using System.Collections;
using System.Collections.Generic;
using Syrevia;
using TELRINIA.Entities;

namespace TELRINIA.Utility
{
    public class StaticData
    {
        public static UserInfo user = new UserInfo();
        /// <summary>
        /// Created at start so baseUser.balances.RUB can be read before any profile arrives.
        /// </summary>
        public static BaseUserInfo baseUser = new BaseUserInfo();

        public static string LAST_SCENE = string.Empty;
        public static bool LOGIN_TO_GAME;
        public static bool IN_SCENE_GAMES;
        public static bool IN_GAME_PLAY;
        public static bool CheckChangeScene;
        public static string SCENE_GAME_PLAYING = string.Empty;
        public static string SELECTED_GAME = string.Empty;
        public static string nameLobby = string.Empty;
        public static bool isSpining;

        public static string SOCIAL_ID = string.Empty;
        public static string SOCIAL_TOKEN = string.Empty;
        public static string SOCIAL_DISP_NAME = string.Empty;
        public static string URL_AVATAR = string.Empty;

        public static bool APP_IN_REVIEW;
        public static int CARD_BUY_ENABLED;
        public static int CARD_CHARGE_ENABLE;
        public static int ITEM_BUY_ENABLE;
        public static int SMS_ENABLE;
        public static bool BROKER_ENABLE;
        public static bool IAP_ENABLE;

        public static bool SOUND_BACKGROUND_ON = true;
        public static string SOUND_IS_PLAYING = string.Empty;

        /// <summary>
        /// The ticker queue shared with TextRunnerLoop: list order is play order, and the message
        /// on screen stays in the list until it finishes.
        /// </summary>
        public static List<BroadCastItem> BroadCastListItem = new List<BroadCastItem>();
        public static NewsItem[] NewsArray;
        public static bool isNewLogin;
        /// <summary>
        /// Starts as an empty array, unlike NewsArray and jackpotEvent, which stay null until
        /// assigned.
        /// </summary>
        public static EventInfo[] eventInfo = new EventInfo[0];
        public static JackpotEventInfo[] jackpotEvent;
        /// <summary>
        /// Three rows of three ints, all starting at 0.
        /// </summary>
        public static int[][] checkJackpotEvent = { new int[3], new int[3], new int[3] };
        /// <summary>
        /// ConnectionManager replaces this whole on each jackpot message with a Hashtable that maps
        /// each key to a string value.
        /// </summary>
        public static IDictionary dicTopHu;
        public static bool CHECK_ENABLE_VQMM = true;
        public static int VIP_LEVEL;

        public static double MUC_CUOC;
        public static double MUC_CUOC_1;
        public static double MUC_CUOC_2;
        public static double MUC_CUOC_3;
        public static int FREE_1;
        public static int FREE_2;
        public static int FREE_3;
        public static int JAR_INDEX;
        public static double JAR_VALUE_ONLOAD;
    }
}
