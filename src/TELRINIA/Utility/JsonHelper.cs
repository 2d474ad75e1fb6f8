/*
 * Parses a bare JSON array by wrapping it as {"items": ...}, because JsonUtility only reads
 * objects; for example, "[1,2]" yields {1, 2}.
 */
using System;
using UnityEngine;

namespace TELRINIA.Utility
{
    public class JsonHelper
    {
        [Serializable]
        private class ArrayHolder<T>
        {
            public T[] items;
        }

        public static T[] getJsonArray<T>(string json)
        {
            return JsonUtility.FromJson<ArrayHolder<T>>("{\"items\":" + json + "}").items;
        }
    }
}
