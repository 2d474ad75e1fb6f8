/*
 * Describes one game entry, which SetValue fills in one call. GameConfigList wraps a list of
 * entries because JsonUtility cannot read a bare top-level JSON array but can read an object that
 * holds one under games.
 */
using System;
using System.Collections.Generic;

namespace TELRINIA.Entities
{
    [Serializable]
    public class GameConfig
    {
        public string name;
        public string title;
        public string url;
        public string icon;
        public bool active;
        public bool hot;

        public void SetValue(string name, string title, string url, string icon, bool active, bool hot)
        {
            this.name = name;
            this.title = title;
            this.url = url;
            this.icon = icon;
            this.active = active;
            this.hot = hot;
        }
    }

    [Serializable]
    public class GameConfigList
    {
        public List<GameConfig> games = new List<GameConfig>();
    }
}
