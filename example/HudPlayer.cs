/*
 * Builds the player-related HUD layers and registers placeholder sprites, fonts and effect objects
 * under resource paths. BuildPlayerParts tags three root objects so they can be found by tag. It
 * also gives the two popups close buttons that call SetActive(false) on the popup itself.
 */
using Syrevia;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    // The player widget's parts in the HUD (message layer, user info and invite popups) and the art and prefabs it loads.
    public static partial class Hud
    {
        static partial void BuildPlayerParts(GameObject root, HUDCanvas hud)
        {
            // Only the tag is set here. The object has no component and no reference is kept, so
            // the tag is the only handle on it.
            Ui.Obj(root, "MessageManager").tag = "MessageManager";

            GameObject userInfo = Ui.Obj(root, "UserInfoInGame");
            userInfo.tag = "UserInfoInGame";
            GetUserInfoInGame info = userInfo.AddComponent<GetUserInfoInGame>();
            info.panel = Ui.Obj(userInfo, "panel");
            info.txtUserName = Ui.Text(info.panel, "txtUserName");
            info.txtUserId = Ui.Text(info.panel, "txtUserId");
            info.btnKick = Ui.Obj(info.panel, "btnKick");
            // The close button calls SetActive on the panel itself with false, so closing needs no
            // controller method.
            Ui.Button(info.panel, "btnClose", info.panel, "SetActive", false);
            info.panel.SetActive(false);

            GameObject invite = Ui.Obj(root, "InviteManager");
            invite.tag = "InviteManager";
            InviteManager inviteManager = invite.AddComponent<InviteManager>();
            inviteManager.panel = Ui.Obj(invite, "panel");
            Ui.Button(inviteManager.panel, "btnClose", inviteManager.panel, "SetActive", false);
            inviteManager.panel.SetActive(false);
        }

        static partial void RegisterPlayerPrefabs()
        {
            for (int i = 1; i <= 8; i++)
            {
                // The 00 format pads the number to two digits: i=1 gives avatar_01 and i=8 gives
                // avatar_08.
                Host.RegisterResource(string.Format("Sprites/avatar/avatar_{0:00}", i), PlayerArt);
            }
            for (int i = 1; i <= 10; i++)
            {
                // There are ten VIP icon levels in each of the male and female folders, named by
                // the plain number 1 to 10 with no padding.
                Host.RegisterResource("Sprites/IconVip/icon_Vip_male/" + i, PlayerArt);
                Host.RegisterResource("Sprites/IconVip/icon_Vip_female/" + i, PlayerArt);
            }
            foreach (string path in new[] { "Background/1pixel", "Coins/Krao", "Coins/Silling", "Effect/phao_hoa", "Effect/may_mua", "Effect/nang" })
            {
                Host.RegisterResource("Sprites/" + path, PlayerArt);
            }
            Host.RegisterResource("Fonts/SilverFont", () => new Font());
            Host.RegisterResource("Fonts/GoldenFont", () => new Font());
            // These factories pass a null parent, so each object is created at the top level.
            Host.RegisterResource("Prefaps/avatar/readyState", () => Ui.Add<Image>(null, "readyState").gameObject);
            Host.RegisterResource("Prefaps/GameEffect/WonCash", () => Ui.Text(null, "WonCash").gameObject);
            Host.RegisterResource("Prefaps/GameEffect/LoseCash", () => Ui.Text(null, "LoseCash").gameObject);
        }

        /// <summary>
        /// Returns the same blank 1x1 sprite used elsewhere, but unnamed, so every resource
        /// registered with it looks alike.
        /// </summary>
        static Object PlayerArt()
        {
            return Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
        }
    }
}
