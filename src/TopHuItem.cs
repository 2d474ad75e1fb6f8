/*
 * Shows one jackpot row with a name, a game icon and an amount. When clicked, it either opens the
 * matching mini game or leaves the current server session to enter a slot lobby. SetItemTopHu and
 * SetMoney both animate the amount from the value stored in tempMoney, so that field must be
 * updated on every change.
 */
using UnityEngine;
using UnityEngine.UI;

public class TopHuItem : MonoBehaviour {
	public Text txtNameHu;
	public Text txtMoney;
	public Image imgGame;
	public Button btnGame;
	public int indexGame;
	private double tempMoney;
	void Start () {
		
	}
	
	public void SetItemTopHu(string nameHu, double money, int index, Sprite spriteGame)
    {
        txtNameHu.text = nameHu;
        indexGame = index;
		imgGame.sprite = spriteGame;
        btnGame.onClick.AddListener(SetOnclickButton);
		if (txtMoney.text != money.ToString())
        {
			// The count-up starts at tempMoney, which holds the amount from the previous call and
			// is zero on the first.
			StartCoroutine(Syrevia.Commons.CurrencyChange(txtMoney, tempMoney, money, 0.5f, true));
        }
		txtMoney.text = Syrevia.Commons.GetFriendlyNumber(money);
		tempMoney = money;
    }
	public void SetMoney(double money)
    {
        if (txtMoney.text != money.ToString())
        {
            StartCoroutine(Syrevia.Commons.CurrencyChange(txtMoney, tempMoney, money, 0.5f, true));
        }
        txtMoney.text = Syrevia.Commons.GetFriendlyNumber(money);
        tempMoney = money;
    }

	public void SetOnclickButton()
    {
		// When this stored flag is true, the user is sent to login and no game opens.
		if(TELRINIA.Utility.UserData.GetBool("is_login_play_now"))
        {
			Debug.Log("Cần đăng nhập để chơi game !");
			Syrevia.Commons.needLogin();
			return;
        }
		// Indexes 1 to 4 open a mini game object held by HUDCanvas, if one is assigned. Indexes 5
		// to 7 load a slot game, but only while StaticData.isSpining is false. Any other index
		// does nothing.
		if(indexGame == 1)
        {
            if (Syrevia.HUDCanvas.Instance.objSlotMini != null)
            {
                Syrevia.HUDCanvas.Instance.showMiniGame(Syrevia.HUDCanvas.Instance.objSlotMini);
            }
        }
		else if(indexGame == 2)
        {
            if (Syrevia.HUDCanvas.Instance.obj3CayMini != null)
            {
                Syrevia.HUDCanvas.Instance.showMiniGame(Syrevia.HUDCanvas.Instance.obj3CayMini);
            }
        }
		else if(indexGame == 3)
        {
            if (Syrevia.HUDCanvas.Instance.objCaoThapMini != null)
            {
                Syrevia.HUDCanvas.Instance.showMiniGame(Syrevia.HUDCanvas.Instance.objCaoThapMini);
            }
        }
		else if(indexGame == 4)
        {
            if (Syrevia.HUDCanvas.Instance.objPokerMini != null)
            {
                Syrevia.HUDCanvas.Instance.showMiniGame(Syrevia.HUDCanvas.Instance.objPokerMini);
            }
        }
		else if(indexGame == 5)
        {
			if(!TELRINIA.Utility.StaticData.isSpining)
            {
				playGame("HoaQua");
            }
        }
		else if(indexGame == 6)
        {
			if (!TELRINIA.Utility.StaticData.isSpining)
            {
				playGame("Diamond");
            }
			
        }
		else if(indexGame == 7)
        {
			if (!TELRINIA.Utility.StaticData.isSpining)
            {
				playGame("AiCap");
            }
			
        }
    }
	void playGame(string gameName)
    {
		// The lobby name, selected game and sound name are stored in StaticData before the session
		// is torn down and the scene is loaded.
		TELRINIA.Utility.StaticData.nameLobby = gameName;
		Debug.Log("Play game "+gameName);
		TELRINIA.Utility.StaticData.SELECTED_GAME = "Slot";
		// Teardown runs in this order: send the logout request, drop all listeners, disconnect,
		// then clear ConnectionManager.Connection. The connection is therefore null when SlotLobby
		// loads.
		Scripts.Network.ConnectionManager.Connection.Send(new Sfs2X.Requests.LogoutRequest());
		Scripts.Network.ConnectionManager.Connection.RemoveAllEventListeners();
		Scripts.Network.ConnectionManager.Connection.Disconnect();
		Scripts.Network.ConnectionManager.Connection = null;
		TELRINIA.Utility.StaticData.SOUND_IS_PLAYING=gameName;
		TELRINIA.Utility.AutoFade.SetLevelCurentPlay(gameName);
		TELRINIA.Utility.AutoFade.LoadLevel("SlotLobby");

	}
}
