/*
 * Builds the player profile popup and the VIP details popup in the HUD, binds their buttons by
 * method name, and registers the VIP list item factory. BuildProfile needs hud.Avatar to be set
 * already and to hold a BasePlayer, because it reuses that player's cash text and avatar image and
 * adds the profile and VIP widgets onto the avatar. Panel and Input are small helpers: one builds
 * a hidden popup with a close button, the other an InputField with its child Text.
 */
using Syrevia;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    // The HUD's player profile panel and VIP panel, and the VIP level item they list.
    public static partial class Hud
    {
        static partial void BuildProfile(GameObject root, HUDCanvas hud)
        {
            // GetComponent returns null when Avatar has no BasePlayer, and the next line then
            // throws.
            BasePlayer player = hud.Avatar.GetComponent<BasePlayer>();
            // ??= keeps an existing cash text and creates txtCash under the avatar only when the
            // field is null. Either way, the player and the profile end up pointing at the same
            // Text.
            player.txtCash ??= Ui.Text(hud.Avatar, "txtCash");
            GameObject vip = Ui.Obj(root, "ChiTietVip");
            GameObject info = Ui.Obj(root, "PlayerInfo");
            // The avatar's btnProfile opens the profile popup by calling SetActive(true) with the
            // popup itself as the target.
            Ui.Button(hud.Avatar, "btnProfile", info, "SetActive", true);

            PlayerInfoController p = info.AddComponent<PlayerInfoController>();
            p.Avatar = hud.Avatar;
            p.txtCash = player.txtCash;
            // The VIP popup is handed over before it gets its VIPController, which is added
            // further down.
            p.ChiTietVipPopup = vip;
            p.goMainBackground = Ui.Obj(info, "goMainBackground");
            p.InfoContainer = Ui.Obj(p.goMainBackground, "InfoContainer").GetComponent<RectTransform>();
            // The personal details sit three levels below the popup: goMainBackground, then
            // InfoContainer, then Presonal.
            p.Presonal = Ui.Obj(p.InfoContainer.gameObject, "Presonal");
            p.img_avatar_a = Ui.Add<Image>(p.Presonal, "img_avatar_a");
            // The change-avatar button is a child of the avatar image, so it moves and hides along
            // with it.
            Ui.Button(p.img_avatar_a.gameObject, "btnChangeAva", p, "ChangeAvaOnClick");
            p.img_avatar_b = Ui.Add<Image>(p.goMainBackground, "img_avatar_b");
            p.txt_name = Ui.Text(p.Presonal, "txt_name");
            p.txt_Money = Ui.Text(p.Presonal, "txt_Money");
            p.txt_UID = Ui.Text(p.Presonal, "txt_UID");
            p.txt_phone = Ui.Text(p.Presonal, "txt_phone");
            p.txt_Vip = Ui.Text(p.Presonal, "txt_Vip");
            p.total_time_play = Ui.Text(p.Presonal, "total_time_play");
            p.win_percent = Ui.Text(p.Presonal, "win_percent");
            p.max_win = Ui.Text(p.Presonal, "max_win");
            p.txt_notify = Ui.Text(p.Presonal, "txt_notify");
            p.btnUpdate = Ui.Button(p.Presonal, "btnUpdate", p, "UpdatePhoneNumberOnClick").gameObject;
            Ui.Button(p.Presonal, "btnChiTietVip", p, "ChiTietVip_Click");
            Ui.Button(p.Presonal, "btnUpdatePass", p, "btnUpdatePassClick");
            // The tab row is hidden on its own, separately from the popup, so opening the popup
            // does not show it.
            p.objButtonTab = Ui.Obj(p.goMainBackground, "objButtonTab");
            p.objButtonTab.SetActive(false);
            Ui.Button(p.objButtonTab, "btnChangePass", p, "btnChangePass_Click");
            Ui.Button(p.objButtonTab, "btnGiftCode", p, "btnGiftCode_Click");
            Ui.Button(p.objButtonTab, "btnLichSuGiaoDich", p, "open_LichSuGiaoDich");
            Ui.Button(p.goMainBackground, "btnClose", p, "Close");

            // Popups that name a close method close through the controller. LichSuGiaoDichPanel
            // and ListAvatar pass null, so they close themselves with SetActive(false).
            p.ChangePassPanel = Panel(info, "ChangePassPanel", p, "close_ChangePass");
            p.txtOldPass = Input(p.ChangePassPanel, "txtOldPass");
            p.txtNewPass = Input(p.ChangePassPanel, "txtNewPass");
            p.txtRetypePass = Input(p.ChangePassPanel, "txtRetypePass");
            p.btnChangPass = Ui.Button(p.ChangePassPanel, "btnChangPass", p, "btnChangePass_Onclick");
            p.UpdatePhoneNumber = Panel(info, "UpdatePhoneNumber", p, "closeUpdate");
            p.txtPhone = Input(p.UpdatePhoneNumber, "txtPhone");
            p.Notify = Ui.Text(p.UpdatePhoneNumber, "Notify");
            // Notify is switched off inside a popup that is itself hidden, so it stays off even
            // after the popup opens.
            p.Notify.gameObject.SetActive(false);
            Ui.Button(p.UpdatePhoneNumber, "btnCapNhat", p, "UpdateOnClick");
            p.GiftCodePanel = Panel(info, "GiftCodePanel", p, "close_GiftCode");
            p.txtGifCode = Input(p.GiftCodePanel, "txtGifCode");
            p.LichSuGiaoDichPanel = Panel(info, "LichSuGiaoDichPanel", null, null);
            p.ListAvatar = Panel(info, "ListAvatar", null, null);
            // The profile popup is hidden only after all its children have been built.
            info.SetActive(false);

            VIPController v = vip.AddComponent<VIPController>();
            v.Vip_Popup = vip;
            // The outside avatar is the BasePlayer's imgAvatar. If that field is unset, it is null
            // here too.
            v.Avatar_outside = player.imgAvatar;
            // txtVip is created under the avatar, not under the VIP popup, so it sits outside the
            // popup.
            v.txt_Vip_outside = Ui.Text(hud.Avatar, "txtVip");
            v.Avatar_inside = Ui.Add<Image>(vip, "Avatar_inside");
            v.Username_inside = Ui.Text(vip, "Username_inside");
            v.txt_Vip_inside = Ui.Text(vip, "txt_Vip_inside");
            v.vipDetails = Ui.Text(vip, "vipDetails");
            v._percent = Ui.Add<Image>(vip, "_percent");
            // The Filled type makes the image draw only its fillAmount share of itself.
            v._percent.type = Image.Type.Filled;
            v.ListItem = Ui.Obj(vip, "ListItem").transform;
            // Only the InputField's Text child is kept. The InputField itself is not referenced.
            v.txtVipPoint = Input(vip, "inputVipPoint").textComponent;
            Ui.Button(vip, "btnUp", v, "UpOnClick");
            Ui.Button(vip, "btnClose", v, "CloseOnClick");
            vip.SetActive(false);
        }

        static partial void RegisterProfilePrefabs()
        {
            Host.RegisterResource("Prefaps/PlayerInfo/VipItem", () =>
            {
                GameObject go = new GameObject("VipItem");
                ItemVip item = go.AddComponent<ItemVip>();
                item.imgVip = Ui.Add<Image>(go, "imgVip");
                item.txtDes1 = Ui.Text(go, "txtDes1");
                item.txtDes2 = Ui.Text(go, "txtDes2");
                item.txtDes3 = Ui.Text(go, "txtDes3");
                return go;
            });
        }

        // A closed popup with its close button: the given method, or the popup's own SetActive(false).
        static GameObject Panel(GameObject parent, string name, Object target, string close)
        {
            GameObject panel = Ui.Obj(parent, name);
            if (close == null)
            {
                Ui.Button(panel, "btnClose", panel, "SetActive", false);
            }
            else
            {
                Ui.Button(panel, "btnClose", target, close);
            }
            panel.SetActive(false);
            return panel;
        }

        /// <summary>
        /// Adds an InputField plus a child Text named "Text" and sets that Text as textComponent,
        /// so the field has somewhere to render typed text.
        /// </summary>
        static InputField Input(GameObject parent, string name)
        {
            InputField input = Ui.Add<InputField>(parent, name);
            input.textComponent = Ui.Text(input.gameObject, "Text");
            return input;
        }
    }
}
