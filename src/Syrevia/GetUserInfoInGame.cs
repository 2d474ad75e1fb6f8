/*
 * Fills the user panel with a name and id, shows the kick button only when isOwner is true, then
 * opens the panel.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Syrevia
{
    public class GetUserInfoInGame : MonoBehaviour
    {
        public GameObject panel;
        public Text txtUserName;
        public Text txtUserId;
        public GameObject btnKick;

        public void Show(string userName, bool isOwner, string userId)
        {
            txtUserName.text = userName;
            txtUserId.text = userId;
            btnKick.SetActive(isOwner);
            panel.SetActive(true);
        }
    }
}
