/*
 * Shows one loading overlay, built from a prefab on the first Show and kept across scene loads;
 * Hide before any Show does nothing.
 */
using UnityEngine;

namespace TELRINIA.UI.Prefaps
{
    public class ModalLoading
    {
        private static GameObject loading;

        public static void Show()
        {
            if (loading == null)
            {
                loading = Object.Instantiate(Resources.Load<GameObject>("Prefaps/ModalLoading"));
                Object.DontDestroyOnLoad(loading);
            }
            loading.SetActive(true);
        }

        public static void Hide()
        {
            if (loading != null)
            {
                loading.SetActive(false);
            }
        }
    }
}
