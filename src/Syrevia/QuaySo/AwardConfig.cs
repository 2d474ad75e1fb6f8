/*
 * Plain data types for a wheel setup: a currency code, the Quay1LanFee and Quay10LanFee values,
 * and a list of awards, each with active and inactive icon textures and a flag for each icon load.
 */
using System.Collections.Generic;
using UnityEngine;
namespace Syrevia.QuaySo
{
    public class AwardConfig
    {
        public string CurrencyCode;
        public double Quay1LanFee;
        public double Quay10LanFee;
        public List<AwardConfigItem> AwardList;
    }

    public class AwardConfigItem
    {
        public string itemID;
        public Texture2D icon;
        public Texture2D icon_inactive;
        public string title;
        public int importantLevel;
        /// <summary>
        /// These two flags are kept apart because the two icon textures are tracked separately.
        /// </summary>
        public bool isLoadIconDone;
        public bool isLoadIconInactiveDone;
    }

}
