/*
 * Registers every resource, asset and scene the game asks Host for, each as a factory that builds
 * its GameObjects in code. Register maps resource paths, the "HUDCanvas" asset and the "Loading"
 * scene to the builders in this class. It then runs the other scene registrars and
 * Hud.RegisterPrefabs, so one call sets up the whole table.
 */
using TELRINIA.UI.Prefaps;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    // The scenes and prefabs of the game, as Unity's scene and prefab files would hold them (blank art).
    public static partial class Scenes
    {
        public static void Register()
        {
            Host.RegisterResource("Prefaps/ModalDialog", ModalDialogPrefab);
            // ModalLoading is only an empty named object with no components.
            Host.RegisterResource("Prefaps/ModalLoading", () => new GameObject("ModalLoading"));
            Host.RegisterResource("Prefaps/Fading", FadingPrefab);
            // The asset key is "HUDCanvas", while the Loading scene asks for the "hudcanvas"
            // bundle; both point at Hud.Build.
            Host.RegisterAsset("HUDCanvas", Hud.Build);
            Host.RegisterScene("Loading", Loading);
            RegisterLogin();
            RegisterGames();
            RegisterSlotLobby();
            RegisterSlotGames();
            Hud.RegisterPrefabs();
        }

        static partial void RegisterLogin();
        static partial void RegisterGames();
        static partial void RegisterSlotLobby();
        static partial void RegisterSlotGames();

        static GameObject ModalDialogPrefab()
        {
            GameObject go = new GameObject("ModalDialog");
            ModalDialog dialog = go.AddComponent<ModalDialog>();
            dialog.btnLeft = Ui.Add<Button>(go, "btnLeft");
            dialog.txtLeft = Ui.Text(dialog.btnLeft.gameObject, "Text");
            dialog.btnRight = Ui.Add<Button>(go, "btnRight");
            dialog.txtRight = Ui.Text(dialog.btnRight.gameObject, "Text");
            return go;
        }

        static GameObject FadingPrefab()
        {
            GameObject go = new GameObject("Fading");
            // The Fading object is tagged "FadeScene", and the Image added here is the one
            // assigned to its Fading.fadeImage.
            go.tag = "FadeScene";
            go.AddComponent<Fading>().fadeImage = go.AddComponent<Image>();
            return go;
        }

        /// <summary>
        /// The scene has two roots: a Logo carrying a CanvasGroup and a PreLoader, and a Canvas
        /// whose LoadData is told to start from the "hudcanvas" bundle.
        /// </summary>
        static void Loading()
        {
            GameObject logo = new GameObject("Logo");
            logo.AddComponent<CanvasGroup>();
            logo.AddComponent<PreLoader>();
            GameObject canvas = new GameObject("Canvas");
            canvas.AddComponent<LoadData>().initBundleName = "hudcanvas";
        }
    }
}
