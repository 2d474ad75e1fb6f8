/*
 * Drives one seat's player widget at a table. It holds the player's identity, cash, avatar, VIP
 * level, star rating and ready state, and each property setter pushes its value straight into the
 * bound UI elements. SetPlayerInfo fills the seat from raw values, from a SmartFox User's
 * variables, or by copying another seat, while Leave resets every field and fades the seat out.
 * SetActive runs a fade coroutine that swaps the seat between its avatar child and its invite
 * child. ShowAffect and ShowCashAffect play temporary message and floating cash effects over the
 * avatar. CurrencyCode must be set before SetPlayerInfo(User), because it picks which cash
 * variable is read.
 */
using Scripts.Network;
using Sfs2X;
using Sfs2X.Entities;
using System;
using System.Collections;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
namespace Syrevia
{
    public class BasePlayer : MonoBehaviour
    {
        public string UserID = string.Empty;
        private string _userName = string.Empty;
        /// <summary>
        /// Writes go to the TextRunner when one is assigned, otherwise straight to the label. Reads
        /// always come from txtDisplayName.text, so the value read back is whatever that label
        /// currently shows.
        /// </summary>
        public string DisplayName
        {
            get
            {
                return txtDisplayName.text;
            }
            set
            {
                if (textRunner == null)
                {
                    txtDisplayName.text = value;
                }
                else
                {
                    textRunner.Text2Display = value;
                }
            }
        }
        public string UserName
        {
            get
            {
                return _userName;
            }
            set
            {
                _userName = value;
            }
        }
        private double _userCash = 0;
        public double UserCash
        {
            get
            {
                return _userCash;
            }
            set
            {
                // Skipping an unchanged value avoids restarting the count animation for nothing.
                if (_userCash == value) return;
                // Only one count animation may write txtCash at a time, so the running one is
                // stopped before the next starts.
                if (_userCashCoroutine != null)
                    StopCoroutine(_userCashCoroutine);
                // The animation starts from the old _userCash, which is only overwritten on the
                // next line. For example, going from 500 to 800 counts up from 500 toward 800,
                // while the getter already returns 800.
                _userCashCoroutine = StartCoroutine(Commons.CurrencyChange(this.txtCash, _userCash, value, 1));
                _userCash = value;
            }
        }

        /// <summary>
        /// Default reference, which LoadAvatar normalizes to the sprite name avatar_01.
        /// </summary>
        private string _userAvatar = "01";
        /// <summary>
        /// Resolves an avatar reference into the image's sprite. An empty reference clears the
        /// sprite, an http or https URL is downloaded, and anything else is mapped to a sprite name
        /// inside Resources/Sprites/avatar.
        /// </summary>
        private IEnumerator LoadAvatar(Image imgAvatar, string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                imgAvatar.sprite = null;
                yield break;
            }
            if (url.ToLower().StartsWith("http"))
            {
                WWW www = new WWW(url);
                yield return www;
                // The property may have been set again during the download. Comparing with the
                // current _userAvatar drops a stale result, so an older, slower request cannot
                // overwrite a newer avatar.
                if (url.Equals(this._userAvatar))
                    imgAvatar.sprite = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0, 0));
                www.Dispose();
            }
            else
            {
                if (url.ToLower().StartsWith("res://"))
                    url = url.Replace("res://", string.Empty);
                if (string.IsNullOrEmpty(url))
                    url = "01";
                if (url.Length == 1)
                    url = "0" + url;
                if (!url.ToLower().Contains("avatar_"))
                    url = "avatar_" + url;
                // Matching is exact on the sprite name. When no sprite matches, FirstOrDefault
                // yields null and the image is left without a sprite.
                imgAvatar.sprite = Resources.LoadAll<Sprite>("Sprites/avatar").FirstOrDefault(p => p.name.Equals(url));
            }
        }

        public string UserAvatar
        {
            get
            {
                return _userAvatar;
            }
            set
            {
                _userAvatar = value;
                // Each assignment starts a new load coroutine without stopping earlier ones; the
                // stale check in LoadAvatar keeps only the download matching the latest value.
                StartCoroutine(LoadAvatar(this.imgAvatar, this._userAvatar));
            }
        }

        /// <summary>
        /// Read-only from outside. Only the SetPlayerInfo overloads and Leave write the field, and
        /// they write it before UserVip because the VIP icon sheet depends on it.
        /// </summary>
        private int _userSex = 1;
        public int UserSex
        {
            get
            {
                return _userSex;
            }
        }

        private int _userVip;
        public int UserVip
        {
            get
            {
                return _userVip;
            }
            set
            {
                _userVip = value;
                // VIP 0 shows the 1pixel sprite instead of an icon. VIP n takes index n-1 from the
                // male sheet for sex 0 or 1, or from the female sheet for sex 2, so VIP 3 loads
                // index 2. Any other sex value leaves the previous icon in place.
                if (_userVip == 0)
                {
                    imgVip.sprite = Resources.Load<Sprite>("Sprites/Background/1pixel");
                }
                else
                {
                    if (_userSex == 1 || _userSex == 0)
                    {
                        imgVip.sprite = Resources.LoadAll<Sprite>("Sprites/IconVip/icon_Vip_male").ToArray()[_userVip - 1];
                    }
                    else if (_userSex == 2)
                    {
                        imgVip.sprite = Resources.LoadAll<Sprite>("Sprites/IconVip/icon_Vip_female").ToArray()[_userVip - 1];
                    }
                }
            }
        }

        private double _userStar = 0;
        public double UserStar
        {
            get
            {
                return _userStar;
            }
            set
            {
                _userStar = value;
                // Without a StarHolder the rating is still stored; only the display is skipped.
                if (StarHolder == null) return;
                // Fills five star images from the rating. Stars wholly below the rating are full,
                // the one holding the fractional part is filled by that fraction, and the rest are
                // empty. For 3.4, stars 0 to 2 fill to 1, star 3 to 0.4 and star 4 to 0. For a
                // whole 3, star 3 fails the ceiling test and stays empty. Each of the five
                // StarHolder children needs an Image on its first child.
                for (int i = 0; i < 5; i++)
                {
                    if (i + 1 <= _userStar)
                    {
                        StarHolder.transform.GetChild(i).GetChild(0).GetComponent<Image>().fillAmount = 1;
                    }
                    else if (i == Math.Floor(_userStar) && i + 1 == Math.Ceiling(_userStar))
                    {
                        StarHolder.transform.GetChild(i).GetChild(0).GetComponent<Image>().fillAmount = (float)(_userStar - Math.Floor(_userStar));
                    }
                    else
                    {
                        StarHolder.transform.GetChild(i).GetChild(0).GetComponent<Image>().fillAmount = 0;
                    }
                }
            }
        }

        public string CurrencyCode
        {
            get
            {
                return _currencyCode;
            }
            set
            {
                _currencyCode = value;
                // Only these two codes change the icon; any other code is stored but leaves the
                // current sprite. SetPlayerInfo(User) reads this field to choose the cash
                // variable.
                if (_currencyCode == "RUB")
                {
                    imgCurrency.sprite = Resources.Load<Sprite>("Sprites/Coins/Krao");
                }
                else if (_currencyCode == "KMS")
                {
                    imgCurrency.sprite = Resources.Load<Sprite>("Sprites/Coins/Silling");
                }
            }
        }

        private bool _isReady = false;
        private bool _isActive = false;
        /// <summary>
        /// Handle of the running cash count animation, kept so the UserCash setter can stop it.
        /// </summary>
        private Coroutine _userCashCoroutine;
        /// <summary>
        /// Handle of the running SetActive fade, kept so a new fade can replace it.
        /// </summary>
        private Coroutine avatarCoroutine;

        public bool IsReady
        {
            get
            {
                return _isReady;
            }
            set
            {
                _isReady = value;
                Color colorAvatar = imgAvatar.color;
                // Ready players show a fully opaque avatar, others a half-transparent one.
                colorAvatar.a = value ? 1 : 0.5F;
                imgAvatar.color = colorAvatar;

                // The badge is looked up by name under the avatar child, so setting ready twice
                // never creates a second badge.
                Transform readyStateTransform = gameObject.transform.GetChild(0).Find("readyState");
                if (_isReady)
                {
                    if (readyStateTransform == null)
                    {
                        GameObject goReadyState = Instantiate(Resources.Load("Prefaps/avatar/readyState")) as GameObject;
                        goReadyState.name = "readyState";
                        goReadyState.transform.SetParent(gameObject.transform.GetChild(0).transform);
                        goReadyState.GetComponent<RectTransform>().offsetMin = new Vector2(0, 2);
                        goReadyState.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
                        // SetParent keeps the world transform, so the local scale is reset
                        // afterwards to match the parent.
                        goReadyState.transform.localScale = new Vector3(1, 1, 1);
                    }
                }
                else
                {
                    if (readyStateTransform != null)
                    {
                        Destroy(readyStateTransform.gameObject);
                    }
                }
            }
        }

        public Text txtDisplayName;
        public Text txtCash;
        public Text txtLevel;
        public Image imgCurrency;
        public Image imgAvatar;
        public Image imgVip;
        public GameObject StarHolder;
        public Image imgSelfMessage;
        private string _currencyCode;
        public TextRunner textRunner;

        public void UserInfo_OnClick()
        {
            GetUserInfoInGame userInfo = GameObject.FindGameObjectWithTag("UserInfoInGame").GetComponent<GetUserInfoInGame>();
            SmartFox connection = ConnectionManager.Connection;
            bool isOwner = false;
            // The Owner flag is read from the local SmartFox user, not from this seat's player; a
            // missing variable counts as not owner.
            if (connection.MySelf.ContainsVariable("Owner") && connection.MySelf.GetVariable("Owner").GetBoolValue())
            {
                isOwner = true;
            }
            userInfo.Show(UserName, isOwner, UserID);
        }

        public void Invite_OnClick()
        {
            InviteManager inviteManager = GameObject.FindGameObjectWithTag("InviteManager").GetComponent<InviteManager>();
            inviteManager.Show();
        }

        /// <summary>
        /// _userSex is assigned before UserVip so the VIP setter picks the right icon sheet.
        /// </summary>
        public void SetPlayerInfo(string userID, string userName, string displayName, double userCash, string userAvatar, int userSex, int userVip, double userStar, bool isReady)
        {
            UserID = userID;
            UserName = userName;
            DisplayName = displayName;
            UserCash = userCash;
            UserAvatar = userAvatar;
            _userSex = userSex;
            UserVip = userVip;
            UserStar = userStar;
            IsReady = isReady;
        }

        public void SetPlayerInfo(User user, bool isReady)
        {
            UserID = user.GetVariable("UserID").GetStringValue();
            UserName = user.Name;
            DisplayName = user.GetVariable("DisplayName").GetStringValue();
            // Which cash variable is read depends on the CurrencyCode set earlier; with no
            // recognized code the displayed cash is 0.
            if (_currencyCode == "RUB")
            {
                UserCash = user.GetVariable("UserCash").GetDoubleValue();
            }
            else if (_currencyCode == "KMS")
            {
                UserCash = user.GetVariable("UserCash_S").GetDoubleValue();
            }
            else
            {
                UserCash = 0;
            }
            UserAvatar = user.GetVariable("UserAvatar").GetStringValue();
            _userSex = user.GetVariable("Sex").GetIntValue();
            UserVip = user.GetVariable("UserVipID").GetIntValue();
            // A user without a Star variable keeps whatever rating this seat already showed.
            if (user.ContainsVariable("Star"))
            {
                UserStar = user.GetVariable("Star").GetDoubleValue();
            }
            IsReady = isReady;
        }

        /// <summary>
        /// Copies through the public setters, so the cash animation, avatar load and ready badge
        /// all rerun on this seat. _userSex is copied before UserVip for the icon sheet.
        /// </summary>
        public void SetPlayerInfo(BasePlayer other)
        {
            this.UserID = other.UserID;
            this.UserName = other.UserName;
            this.DisplayName = other.DisplayName;
            this.UserCash = other.UserCash;
            this.UserAvatar = other.UserAvatar;
            this._userSex = other._userSex;
            this.UserVip = other.UserVip;
            this.UserStar = other.UserStar;
            this.IsReady = other.IsReady;
        }

        public bool IsActive()
        {
            return this._isActive;
        }

        /// <summary>
        /// Deactivation is never short-circuited; it always restarts the fade-out.
        /// </summary>
        public void SetActive(bool isActive)
        {
            if (isActive && IsActive()) return; //Không cứ nếu đã active rồi thì không cần gọi nữa
            textRunner.TextAlign = TextAnchor.MiddleCenter;
			this._isActive = isActive;
            // Stopping the previous fade keeps two fades from writing the avatar alpha at once,
            // for example when a seat is vacated mid fade-in.
            if (this.avatarCoroutine != null)
                StopCoroutine(this.avatarCoroutine);
            this.avatarCoroutine = StartCoroutine(setActive(isActive));
        }

        /// <summary>
        /// Resets every field through the setters, then fades the seat out. The empty avatar clears
        /// the sprite, VIP 0 shows the 1pixel sprite, cash counts down to 0 and the ready badge is
        /// removed.
        /// </summary>
        virtual public void Leave()
        {
            this.UserID = string.Empty;
            this.UserName = string.Empty;
            this.DisplayName = string.Empty;
            this.UserCash = 0;
            this.UserAvatar = string.Empty;
            this._userSex = 0;
            this.UserVip = 0;
            this.UserStar = 0;
            this.IsReady = false;
            this.SetActive(false);
        }

        private IEnumerator setActive(bool isActive)
        {
            // Child 0 is the avatar panel and child 1 the invite panel; only one of them is shown
            // at a time once a fade completes.
            GameObject Avatar = transform.GetChild(0).gameObject;
            GameObject Invite = transform.GetChild(1).gameObject;

            // Full fade time in seconds, so alpha changes by 1 per second in either direction.
            float timeToLoad = 1f;

            if (isActive)
            {
                // Fading in swaps the panels first, so the avatar is visible while its alpha rises
                // from 0.
                Invite.SetActive(!isActive);
                Avatar.SetActive(isActive);
                Color nextcolor = imgAvatar.color;
                nextcolor.a = 0f;
                imgAvatar.color = nextcolor;

                float timeSinceStarted = 0f;
                while (true)
                {
                    timeSinceStarted += Time.deltaTime;
                    float fracJourney = timeSinceStarted / timeToLoad;
                    // The target alpha is re-read from IsReady every frame, so a ready change
                    // during the fade is honoured. The fade reaches 0.5 after 0.5 s, or 1 after 1
                    // s.
                    float alpha = 0.5f;
                    if (IsReady)
                    {
                        alpha = 1f;
                    }
                    // Clamping to the target makes the exact equality test below succeed, which
                    // ends the loop.
                    if (fracJourney > alpha)
                    {
                        fracJourney = alpha;
                    }
                    nextcolor.a = fracJourney;
                    imgAvatar.color = nextcolor;
                    if (fracJourney == alpha)
                    {
                        yield break;
                    }
                    else
                    {
                        yield return null;
                    }
                }
            }
            else
            {
                // Fading out starts from full opacity and swaps the panels only once alpha reaches
                // 0, so the avatar stays visible during the fade.
                Color nextcolor = imgAvatar.color;
                nextcolor.a = 1f;
                imgAvatar.color = nextcolor;
                float timeSinceStarted = timeToLoad;
                while (true)
                {
                    timeSinceStarted -= Time.deltaTime;
                    float fracJourney = timeSinceStarted / timeToLoad;
                    // Clamping at 0 lets the equality test end the loop on the frame where the
                    // time runs out.
                    if (fracJourney < 0)
                    {
                        fracJourney = 0;
                    }
                    nextcolor.a = fracJourney;
                    imgAvatar.color = nextcolor;
                    if (fracJourney == 0f)
                    {
                        Invite.SetActive(!isActive);
                        Avatar.SetActive(isActive);
                        yield break;
                    }
                    else
                    {
                        yield return null;
                    }
                }
            }
        }

        private Coroutine _affectCoroutine;
        /// <summary>
        /// Only one message effect runs per seat; a new call stops the previous coroutine before
        /// starting its own.
        /// </summary>
        public void ShowAffect(string message, PlayerAffectType paType = PlayerAffectType.NOTHING)
        {
            if (_affectCoroutine != null)
                StopCoroutine(_affectCoroutine);
            _affectCoroutine = StartCoroutine(_ShowAffect(paType, message));
        }

        public void ShowCashAffect(double cashAffect)
        {
            // Cash effects are not tracked, so several can float at once.
            StartCoroutine(_ShowCashAffect(cashAffect));
        }

        private IEnumerator _ShowAffect(PlayerAffectType paType, string message)
        {
            // Without a message image or its child Text, the effect is skipped.
            if (imgSelfMessage == null) yield break;
            imgSelfMessage.gameObject.SetActive(true);
            Text text = imgSelfMessage.GetComponentInChildren<Text>();
            if (text == null) yield break;
            text.text = message;

            Vector3 size = Vector3.one;
            // Each type sets the font, colour and background sprite, and NOTHING hides the
            // background image to show only the text. EARN_CASH is the only type that targets 1.5
            // scale; the others target scale 1.
            switch (paType)
            {
                case PlayerAffectType.NOTHING:
                    imgSelfMessage.enabled = false;
                    text.font = Resources.Load<Font>("Fonts/SilverFont");
                    text.fontSize = 30;
                    text.color = new Color32(171, 252, 255, 255);
                    break;
                case PlayerAffectType.WIN:
                    imgSelfMessage.enabled = true;
                    imgSelfMessage.sprite = Resources.Load<Sprite>("Sprites/Effect/phao_hoa");
                    text.font = Resources.Load<Font>("Fonts/GoldenFont");
                    text.fontSize = 30;
                    text.color = Color.white;
                    break;
                case PlayerAffectType.LOSE:
                    imgSelfMessage.enabled = true;
                    imgSelfMessage.sprite = Resources.Load<Sprite>("Sprites/Effect/may_mua");
                    text.font = Resources.Load<Font>("Fonts/SilverFont");
                    text.fontSize = 30;
                    text.color = new Color32(171, 252, 255, 255);
                    break;
                case PlayerAffectType.EARN_CASH:
                    imgSelfMessage.enabled = true;
                    imgSelfMessage.sprite = Resources.Load<Sprite>("Sprites/Effect/nang");
                    text.font = Resources.Load<Font>("Fonts/GoldenFont");
                    text.fontSize = 30;
                    text.color = Color.white;
                    size = new Vector3(1.5f, 1.5f, 1.5f);
                    break;
                default:
                    break;
            }
            // The bubble starts at zero scale and is handed to Commons.MoveObjectToPos with its
            // current position, the chosen size and 0.3.
            imgSelfMessage.transform.localScale = Vector3.zero;
            StartCoroutine(Commons.MoveObjectToPos(imgSelfMessage.gameObject, imgSelfMessage.transform.position, size, 0.3f, true));
            // The bubble is hidden after 4 seconds. A newer ShowAffect stops this coroutine, so
            // the newer message's own wait decides when it hides.
            yield return new WaitForSeconds(4f);
            imgSelfMessage.gameObject.SetActive(false);
        }

        private IEnumerator _ShowCashAffect(double cashAffect)
        {
            // A zero change shows nothing.
            if (cashAffect != 0)
            {
                GameObject goCashAffect;
                if (cashAffect > 0)
                {
                    goCashAffect = Instantiate(Resources.Load("Prefaps/GameEffect/WonCash")) as GameObject;
                    // N0 formats without decimals and with group separators, so 1500 shows as
                    // +1,500 under an English culture. A negative value already carries its sign,
                    // so -1500 shows as -1,500.
                    goCashAffect.GetComponent<Text>().text = string.Format("+{0:N0}", cashAffect);
                }
                else
                {
                    goCashAffect = Instantiate(Resources.Load("Prefaps/GameEffect/LoseCash")) as GameObject;
                    goCashAffect.GetComponent<Text>().text = string.Format("{0:N0}", cashAffect);
                }
                // The label is placed at the avatar's centre, then reparented under the
                // MessageManager-tagged object; SetParent keeps that world position.
                goCashAffect.transform.position = Commons.CenterPosOfRectTransform(imgAvatar.transform.GetComponent<RectTransform>());
                GameObject objCanvasEffect = GameObject.FindGameObjectWithTag("MessageManager");
                goCashAffect.transform.SetParent(objCanvasEffect.transform);
                // Offsets in the new parent's space: starting at local y 100, the label is lifted
                // to 120 and flies toward 165.
                goCashAffect.transform.localPosition = new Vector3(goCashAffect.transform.localPosition.x, goCashAffect.transform.localPosition.y + 20);
                Vector3 posFly = new Vector3(goCashAffect.transform.localPosition.x, goCashAffect.transform.localPosition.y + 45);
                goCashAffect.transform.localScale = new Vector3(1, 1, 1);
                StartCoroutine(Commons.MoveObjectToLocalPos(goCashAffect, posFly, new Vector3(1f, 1f), 2, true, true, 2));
            }
            yield break;
        }
    }
}
