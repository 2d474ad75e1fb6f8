/*
 * Tracks which asset bundles are out of date and downloads them when asked. Initialize fetches the
 * manifest of bundle names and versions, keeps it in bundleManifest, and lists in arrBundle each
 * bundle whose loaded version differs from the manifest. loadBundle then returns a cached bundle
 * or downloads a fresh one, reporting download progress through currentProgress. loadBundle reads
 * bundleManifest, so Initialize must have succeeded first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook.MiniJSON;
using TELRINIA.Utility;
using UnityEngine;
using UnityEngine.Networking;

namespace Syrevia
{
    public class GameResourcesManager
    {
        public static GameResourcesManager instance = new GameResourcesManager();

        public Dictionary<string, int> bundleManifest;
        public List<string> arrBundle = new List<string>();
        public float currentProgress;

        private Dictionary<string, int> loadedVersions = new Dictionary<string, int>();
        private Dictionary<string, AssetBundle> loadedBundles = new Dictionary<string, AssetBundle>();

        public int totalNewBundle
        {
            get { return arrBundle.Count; }
        }

        public IEnumerator Initialize()
        {
            UnityWebRequest www = UnityWebRequest.Get(Config.URL_BUNDLE + "manifest");
            yield return www.SendWebRequest();
            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.Log(www.error);
                www.Dispose();
                yield break;
            }
            // The manifest must have the shape {"bundles":[{"name":…,"version":…}]}; any other
            // shape throws while it is cast or parsed.
            IDictionary manifest = (IDictionary)Json.Deserialize(www.downloadHandler.text);
            www.Dispose();
            Dictionary<string, int> bundles = new Dictionary<string, int>();
            arrBundle.Clear();
            foreach (IDictionary item in (IList)manifest["bundles"])
            {
                string name = item["name"].ToString();
                int version = int.Parse(item["version"].ToString());
                bundles[name] = version;
                int loaded;
                // A bundle is listed when it was never loaded or was loaded at another version;
                // for example, a bundle loaded at version 3 is listed when the manifest says 4.
                if (!loadedVersions.TryGetValue(name, out loaded) || loaded != version)
                {
                    arrBundle.Add(name);
                }
            }
            // Assigned only on success, so a failed request keeps the previous manifest, or leaves
            // it null on the first run.
            bundleManifest = bundles;
        }

        public IEnumerator loadBundle(string name, Action<AssetBundle> callback)
        {
            AssetBundle bundle;
            int version;
            // A name missing from the manifest gets version 0.
            bundleManifest.TryGetValue(name, out version);
            // loadedVersions is read only when the bundle is already cached, and both maps are
            // always written together, so the lookup finds its key.
            if (!loadedBundles.TryGetValue(name, out bundle) || loadedVersions[name] != version)
            {
                UnityWebRequest www = UnityWebRequest.Get(Config.URL_BUNDLE + name);
                // The request is not awaited here; the loop below polls it each frame to publish
                // its progress.
                www.SendWebRequest();
                currentProgress = 0f;
                while (!www.isDone)
                {
                    currentProgress = www.downloadProgress;
                    yield return null;
                }
                currentProgress = 1f;
                if (!string.IsNullOrEmpty(www.error))
                {
                    Debug.Log(www.error);
                    www.Dispose();
                    callback(null);
                    yield break;
                }
                // The old bundle is unloaded only after a successful download, with false, so
                // objects already loaded from it stay alive. A failed download leaves the old
                // bundle cached.
                if (bundle != null)
                {
                    bundle.Unload(false);
                }
                bundle = AssetBundle.LoadFromMemory(www.downloadHandler.data);
                www.Dispose();
                loadedBundles[name] = bundle;
                loadedVersions[name] = version;
            }
            callback(bundle);
        }
    }
}
