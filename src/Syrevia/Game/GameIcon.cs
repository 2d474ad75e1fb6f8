/*
 * A lobby game tile that, on Start, shows the configured title, or GetRoomName of the game name
 * when the title is empty. It shows the jackpot panel for every game except "TaiXiu", which shows
 * the Tai Xiu panel instead. setTextHu fills the three jackpot labels.
 */
using TELRINIA.Entities;
using UnityEngine;
using UnityEngine.UI;

namespace Syrevia.Game
{
    public class GameIcon : MonoBehaviour
    {
        public string url;
        public GameConfig Config;

        public Text txtName;
        public GameObject panelHu;
        public Text[] txtHu = new Text[3];
        public Image[] imgJackPot = new Image[3];

        public GameObject panelTaiXiu;
        public Text txtTime;
        public Image TaiXiuImgShow;
        public Image TimeDownImg;
        public Text txtTai;
        public Text txtXiu;

        void Start()
        {
            // Config must be assigned before Start runs, because it is read here without a null
            // check.
            bool isTaiXiu = Config.name == "TaiXiu";
            txtName.text = string.IsNullOrEmpty(Config.title) ? Commons.GetRoomName(Config.name) : Config.title;
            panelHu.SetActive(!isTaiXiu);
            panelTaiXiu.SetActive(isTaiXiu);
        }

        public void setTextHu(double hu100, double hu1000, double hu10000)
        {
            // The label order is fixed: index 0 is the 100 jar, 1 the 1000 jar and 2 the 10000
            // jar.
            txtHu[0].text = Commons.GetFriendlyNumber(hu100);
            txtHu[1].text = Commons.GetFriendlyNumber(hu1000);
            txtHu[2].text = Commons.GetFriendlyNumber(hu10000);
        }
    }
}
