using Syrevia;
using UnityEngine;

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
            hud.avataGame = Player(root, "avataGame");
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
            GameObject avatar = Ui.Obj(go, "AvatarHolder");
            Ui.Obj(go, "Invite");
            player.imgAvatar = Ui.Add<UnityEngine.UI.Image>(avatar, "imgAvatar");
            player.txtDisplayName = Ui.Text(go, "txtDisplayName");
            player.textRunner = player.txtDisplayName.gameObject.AddComponent<TextRunner>();
            player.textRunner.txtContent = player.txtDisplayName;
            player.textRunner.viewPort = go.GetComponent<RectTransform>();
            return go;
        }
    }
}
