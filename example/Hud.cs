/*
 * Builds the HUDCanvas hierarchy in code and registers the HUD's prefabs. Build creates a root
 * with a HUDCanvas component and fills its Avatar and avataGame fields with two player panels made
 * by Player. It then passes the same root and hud to each section builder in turn: player parts,
 * lobby, mini slot, profile and top user. RegisterPrefabs runs the matching registrars in the same
 * way, and Player wires each panel's BasePlayer fields and click handlers from child objects made
 * through the Ui helpers.
 */
using Syrevia;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    // The HUDCanvas prefab, served in the "hudcanvas" asset bundle: the HUD kept across scenes.
    public static partial class Hud
    {
        public static GameObject Build()
        {
            GameObject root = new GameObject("HUDCanvas");
            HUDCanvas hud = root.AddComponent<HUDCanvas>();
            hud.Avatar = Player(root, "Avatar");
            // ObjectHideOnPlayNow and Avatar reference the same GameObject, so whatever HUDCanvas
            // does through one field also affects the panel seen through the other.
            hud.ObjectHideOnPlayNow = hud.Avatar;
            hud.avataGame = Player(root, "avataGame");
            // The section builders run only after both player panels are assigned, so they receive
            // a hud whose Avatar and avataGame fields are already set.
            BuildPlayerParts(root, hud);
            BuildLobby(root, hud);
            BuildMiniSlot(root, hud);
            BuildProfile(root, hud);
            BuildTopUser(root, hud);
            return root;
        }

        public static void RegisterPrefabs()
        {
            RegisterPlayerPrefabs();
            RegisterLobbyPrefabs();
            RegisterMiniSlotPrefabs();
            RegisterProfilePrefabs();
        }

        static partial void BuildPlayerParts(GameObject root, HUDCanvas hud);
        static partial void BuildLobby(GameObject root, HUDCanvas hud);
        static partial void BuildMiniSlot(GameObject root, HUDCanvas hud);
        static partial void BuildProfile(GameObject root, HUDCanvas hud);
        static partial void BuildTopUser(GameObject root, HUDCanvas hud);
        static partial void RegisterPlayerPrefabs();
        static partial void RegisterLobbyPrefabs();
        static partial void RegisterMiniSlotPrefabs();
        static partial void RegisterProfilePrefabs();

        public static GameObject Player(GameObject parent, string name)
        {
            GameObject go = Ui.Obj(parent, name);
            BasePlayer player = go.AddComponent<BasePlayer>();
            player.imgAvatar = Ui.Add<Image>(Ui.Obj(go, "AvatarHolder"), "imgAvatar");
            // The handler is bound by the method name as a string, so renaming UserInfo_OnClick on
            // BasePlayer must be mirrored here or the click no longer reaches it.
            player.imgAvatar.gameObject.AddComponent<Button>().onClick.AddPersistentListener(player, "UserInfo_OnClick");
            // The Invite button is wired the same way, by method name, but starts inactive.
            Ui.Button(go, "Invite", player, "Invite_OnClick").gameObject.SetActive(false);
            GameObject nameMask = Ui.Obj(go, "NameMask");
            player.txtDisplayName = Ui.Text(nameMask, "txtDisplayName");
            player.textRunner = nameMask.AddComponent<TextRunner>();
            player.textRunner.txtContent = player.txtDisplayName;
            // The viewport is the mask's RectTransform; GetComponent gives null if NameMask has
            // none, leaving TextRunner without a viewport.
            player.textRunner.viewPort = nameMask.GetComponent<RectTransform>();
            player.txtCash = Ui.Text(go, "txtCash", "0");
            player.txtLevel = Ui.Text(go, "txtLevel");
            player.imgCurrency = Ui.Add<Image>(go, "imgCurrency");
            player.imgVip = Ui.Add<Image>(go, "imgVip");
            player.StarHolder = Ui.Obj(go, "StarHolder");
            // Makes five stars named Star1 to Star5 (i = 0 gives "Star1"). Each has a child Fill
            // image whose fillAmount starts at 0, so every star begins empty.
            for (int i = 0; i < 5; i++)
            {
                Ui.Add<Image>(Ui.Add<Image>(player.StarHolder, "Star" + (i + 1)).gameObject, "Fill").fillAmount = 0;
            }
            player.imgSelfMessage = Ui.Add<Image>(go, "imgSelfMessage");
            Ui.Text(player.imgSelfMessage.gameObject, "Text");
            // The message bubble and its Text child are built, then hidden until used.
            player.imgSelfMessage.gameObject.SetActive(false);
            return go;
        }
    }
}
