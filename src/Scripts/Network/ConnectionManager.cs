/*
 * Keeps one shared SmartFox connection and listens on it for extension responses. Assigning a
 * non-null Connection registers HandleGlobalMessage. That handler acts only on the LIST_JACKPOT
 * command: it copies each key's string value into a new Hashtable, stores the table as
 * StaticData.dicTopHu and asks HUDCanvas, if one exists, to redraw its list.
 */
using System.Collections;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using TELRINIA.Utility;

namespace Scripts.Network
{
    public class ConnectionManager
    {
        private static SmartFox connection;

        public static SmartFox Connection
        {
            get { return connection; }
            set
            {
                connection = value;
                if (connection != null)
                    AddListenerHandleGlobalMessage();
            }
        }

        public static bool IsInitialized
        {
            get { return connection != null; }
        }

        public static void AddListenerHandleGlobalMessage()
        {
            // Removing before adding means that repeated calls on the same connection end with one
            // registration of the handler.
            connection.RemoveEventListener(SFSEvent.EXTENSION_RESPONSE, HandleGlobalMessage);
            connection.AddEventListener(SFSEvent.EXTENSION_RESPONSE, HandleGlobalMessage);
        }

        private static void HandleGlobalMessage(BaseEvent evt)
        {
            if (!"LIST_JACKPOT".Equals(evt.Params["cmd"]))
                return;
            ISFSObject param = (ISFSObject)evt.Params["params"];
            Hashtable jars = new Hashtable();
            foreach (string key in param.GetKeys())
                jars[key] = param.GetUtfString(key);
            StaticData.dicTopHu = jars;
            if (Syrevia.HUDCanvas.Instance != null)
                Syrevia.HUDCanvas.Instance.LoadTopHu();
        }
    }
}
