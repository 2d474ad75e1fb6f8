/*
 * Collects constant key strings so that every writer and reader of a key shares the same text.
 */
namespace TELRINIA.Utility
{
    public class Params
    {
        public const string LOGIN_CODE = "loginCode";
        public const string JSON_CONFIG = "jsonConfig";
        public const string JSON_DATA = "jsonData";
        /// <summary>
        /// The values are the literal keys, so changing one changes the key for every piece of code
        /// that uses that name.
        /// </summary>
        public const string JSON_DATA_BROAD_CAST_MSG = "jsonBroadCastMsg";
        public const string JSON_DATA_EVENT = "jsonDataEvent";
        public const string POPUP_EVENT = "popupEvent";
        public const string JACKPOT_EVENT = "jackpotEvent";
        public const string BROADCAST_USER_NAME = "userName";
        public const string BROADCAST_WIN_CASH = "winCash";
        public const string BROADCAST_ROOM_NAME = "roomName";
    }
}
