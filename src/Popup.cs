/*
 * Drives every lobby popup: shop with in-app purchases, rankings, settings, character selection,
 * nickname change, alerts, exit, reconnect, replay and the room broadcast banner. DrawPopup is the
 * entry point; it fills each panel from GameData, PlayerPrefs or web coroutines before showing it.
 * A purchase passes through the game server twice. A cash-limit check runs before the store
 * purchase, and a receipt check runs after it. m_bBtnBuy blocks a second purchase until one of the
 * result or failure handlers clears it. Static callbacks reach the scene object through Instance,
 * which Start sets.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Boomlagoon.JSON;

public class Popup : MonoBehaviour
{
	UniWebView m_webView;
	public GameObject m_obj_Shop;

	private static bool _isInited = false;

	public static Popup Instance = null;
	/// <summary>
	/// SHOP is pinned to 2, so the members after it take 3 through 11.
	/// </summary>
	public enum POPUP
	{
		CREATEROOM,
		SHOP = 2,
		RANKING,
		SETTING,
		CHAR,
		ALERT,
		EXIT,
		CHGNICK,
		RULE,
		RECONNECT,
		REGAME,
	}

	public const string Item001 = "101";
	public const string Item002 = "201";
	public const string Item003 = "301";
	public const string Item004 = "401";
	public const string Item005 = "501";

	public UILabel m_label_LimitMoney;
	/// <summary>
	/// Set when a buy button starts a purchase; cleared by the cash-limit error path,
	/// OnPurchaseFailed and OnReceiptCheckResult.
	/// </summary>
	public bool m_bBtnBuy;

	public GameObject m_obj_Ranking;
	public GameObject m_obj_TotalRank;
	public GameObject m_obj_SeasonRank;
	public UIPanel m_panel_TotalRank;
	public UIPanel m_panel_SeasonRank;

	public GameObject m_obj_Setting;
	public GameObject m_obj_BGMOff;
	public GameObject m_obj_EFFOff;
	public GameObject m_obj_PUSHOff;
	public GameObject m_obj_MSGOff;
	public UILabel m_label_ID;
	public GameObject m_obj_Rule;

	public GameObject m_obj_SelChar;
	public GameObject[] m_obj_SelCharGold;
	public GameObject[] m_obj_LockSelChar;
	public GameObject[] m_obj_popupSelChar;
	public GameObject m_obj_popupSelCharbg;
	/// <summary>
	/// -1 means no character is picked. Otherwise it holds the 1-based slot written by SelectChar.
	/// </summary>
	public int m_iSelChar = -1;
	public UILabel[] m_label_Date;

	public GameObject m_obj_ChgNick;
	public UILabel m_label_Nick;
	public UIInput m_input_nick;

	public GameObject m_obj_Alert;
	public UILabel m_label_Content;
	/// <summary>
	/// Mode for OnAlertBtnOK: 0 closes the alert, 2 opens the store page and quits, and any other
	/// positive value quits.
	/// </summary>
	int m_iExit;

	public GameObject m_obj_Exit;

	public GameObject m_obj_Reconnect;
	public UILabel m_label_ReconContent;
	int m_iReconExit;

	public GameObject m_obj_ReGame;
	public GameObject m_obj_RoomMessage;
	public UILabel m_label_RoomMessage;
	/// <summary>
	/// Seconds since the room banner was shown. It starts at float.MaxValue so the banner counts as
	/// expired until ShowRoomMessage resets it to 0.
	/// </summary>
	float roomMessageCnt = float.MaxValue;

	// Use this for initialization
	void Start () 
	{

		// Only the first Popup to start becomes Instance, which the static purchase callbacks
		// depend on.
		if (Instance == null)
		{
			Instance = this;
		}

		m_webView = null;
	}

	// Update is called once per frame
	void Update () 
	{
		// The banner hides once more than 5 seconds have passed since ShowRoomMessage set this to
		// 0.
		roomMessageCnt += Time.deltaTime;
		if (roomMessageCnt > 5f && m_obj_RoomMessage.activeSelf)
		{
			m_obj_RoomMessage.SetActive(false);
		}
	}

	public void InitIAP()
	{
		// Products are registered only when Prepare succeeds. Its callbacks are the static
		// handlers below.
		if (IAPController.Prepare(OnPurchaseProduct, OnPurchaseFailed))
		{
			IAPController.AddProduct(Item001);
			IAPController.AddProduct(Item002);
			IAPController.AddProduct(Item003);
			IAPController.AddProduct(Item004);
			IAPController.Init();
		}
	}

	public void DrawPopup(POPUP a_iPopup, string a_strContent, int a_iExit)
	{
		// a_strContent and a_iExit are used only by ALERT and RECONNECT.
		switch (a_iPopup)
		{
		case POPUP.CHGNICK:
			m_obj_ChgNick.SetActive(true);
			break;
		case POPUP.SHOP:
			m_bBtnBuy = false;
			m_obj_Shop.SetActive(true);
			getLimitMoney();
			
			break;
		case POPUP.RANKING:
			// Without a network the old rows stay and the panel still opens. Otherwise both lists
			// are cleared and their scroll is reset before the two fetch coroutines refill them.
			if (MyNetWork.Instance.ChkNetWork())
			{
				NGUITools.DestroyChildren(m_obj_TotalRank.transform);
				NGUITools.DestroyChildren(m_obj_SeasonRank.transform);

				m_panel_TotalRank.clipOffset = new Vector2(0, -152);
				m_panel_TotalRank.transform.localPosition = new Vector3(-235, 68, 0);
				m_panel_SeasonRank.clipOffset = new Vector2(0, -152);
				m_panel_SeasonRank.transform.localPosition = new Vector3(247, 68, 0);
				
				StartCoroutine("set_RankList");
				StartCoroutine("set_RankList2");
			}
			m_obj_Ranking.SetActive(true);
			break;
		case POPUP.SETTING:
			{
				m_obj_Rule.SetActive(false);
				m_label_ID.text = GameData.Instance.g_strID;
				// PlayerPrefs.GetInt returns 0 for a missing key, so BGM, effects and push default
				// to off, while messages default to on through the explicit 1.
				GameData.Instance.g_iBGMSnd = PlayerPrefs.GetInt("BGMSND");
				GameData.Instance.g_iEFFSnd = PlayerPrefs.GetInt("EFFSND");
				GameData.Instance.g_iPush = PlayerPrefs.GetInt("PUSH");
				GameData.Instance.g_iMsg = PlayerPrefs.GetInt("MSG", 1);
				if (GameData.Instance.g_iBGMSnd == 1)
				{
					m_obj_BGMOff.SetActive(false);
				}
				else
				{
					m_obj_BGMOff.SetActive(true);
				}
				if (GameData.Instance.g_iEFFSnd == 1)
				{
					m_obj_EFFOff.SetActive(false);
				}
				else
				{
					m_obj_EFFOff.SetActive(true);
				}
				if (GameData.Instance.g_iPush == 1)
				{
					m_obj_PUSHOff.SetActive(false);
				}
				else
				{
					m_obj_PUSHOff.SetActive(true);
				}
				if (GameData.Instance.g_iMsg == 1)
				{
					m_obj_MSGOff.SetActive(false);
				}
				else
				{
					m_obj_MSGOff.SetActive(true);
				}

				m_obj_Setting.SetActive(true);
			}
			break;
		case POPUP.CHAR:
			{
				m_iSelChar = -1;
				m_obj_SelChar.SetActive(true);
				StartCoroutine("get_ItemRemainDay");
				// Every slot starts locked with its gold frame hidden. With g_iIsItem == 1, slots
				// up to g_iLV unlock and slot 1 always unlocks; otherwise only slot 0 unlocks. For
				// example, item holder level 3 gets slots 1 and 2 open, while slot 0 stays locked
				// when i+1 > 3 is false only for i < 3, so slots 0–2 open.
				for(int i = 0; i < 9; ++i)
				{
					m_obj_SelCharGold[i].SetActive(false);
					m_obj_LockSelChar[i].SetActive(true);
					if(GameData.Instance.g_iIsItem == 1)
					{
						if(GameData.Instance.g_iLV >= i+1)
						{
							m_obj_LockSelChar[i].SetActive(false);
						}
						m_obj_LockSelChar[1].SetActive(false);
					}
					else
						m_obj_LockSelChar[0].SetActive(false);

					// Every label shows no item and slot 0 shows unlimited. get_ItemRemainDay may
					// overwrite these once its request finishes.
					m_label_Date[i].text = "아이템없음";
					m_label_Date[0].text = "무제한";
				}

				// g_iChar is 1-based; the matching 0-based gold frame marks the current character.
				m_obj_SelCharGold[GameData.Instance.g_iChar-1].SetActive(true);

			}
			break;
		case POPUP.ALERT:
			m_iExit = a_iExit;
			m_label_Content.text = a_strContent;
			m_obj_Alert.SetActive(true);
			break;
		case POPUP.EXIT:
			m_obj_Exit.SetActive(true);
			break;
		case POPUP.RECONNECT:
			m_iReconExit = a_iExit;
			m_label_ReconContent.text = a_strContent;
			m_obj_Reconnect.SetActive(true);
			break;
		case POPUP.REGAME:
			m_obj_ReGame.SetActive(true);
			break;
		}
	}

	public void OnBtnSHOP_Close()
	{
		MyNetWork.Instance.ChkNetWork2();
		m_obj_Shop.SetActive(false);
	}

	public void SendBuyItem(int a_iItem)
	{
		Packet.cs_item_buy packet = new Packet.cs_item_buy();
		// Each packet follows the same pattern: its header carries the marshalled struct size and
		// type id, and that byte count is sent.
		packet.ph.nSize = System.Runtime.InteropServices.Marshal.SizeOf(typeof(Packet.cs_item_buy));
		packet.ph.nType = Packet.NO_CS_ITEM_BUY;
		packet.Item = a_iItem;
		MyNetWork.Instance.SendPacket(MyNetWork.Instance.StructureToByte(packet), packet.ph.nSize,null);
	}


	// cs_item_buy - start
	public void SendStartBuyItem()
	{
		Packet.cs_item_buy_start packet = new Packet.cs_item_buy_start();
		packet.ph.nSize = System.Runtime.InteropServices.Marshal.SizeOf(typeof(Packet.cs_item_buy_start));
		packet.ph.nType = Packet.NO_CS_ITEM_BUY_START;
		MyNetWork.Instance.SendPacket(MyNetWork.Instance.StructureToByte(packet), packet.ph.nSize,null);
	}
	public void OnBtnBuyItem01() {
		// The flag stops a second tap while a purchase is in progress. If the socket is connected
		// but the stream cannot read, nothing happens and the flag stays clear.
		if (m_bBtnBuy == false)
		{
			if (MyNetWork.Instance.g_ClientSocket.Connected)
			{
				if (MyNetWork.Instance.g_NetWorkStream.CanRead)
				{
					SendStartBuyItem();
					m_bBtnBuy = true;
					// Only the cash-limit check is sent here. The store purchase itself starts in
					// OnCashLimitCheckResult once the server replies.
					CheckCashLimit(Item001);
				}
			}
			else
			{
				AndroidUtil.ShowAlertDialog ("Error", "네트워크 오류");
			}
		}
	}
	
	public void OnBtnBuyItem02()
	{
		if (m_bBtnBuy == false)
		{
			if (MyNetWork.Instance.g_ClientSocket.Connected)
			{
				if (MyNetWork.Instance.g_NetWorkStream.CanRead)
				{
					SendStartBuyItem();
					m_bBtnBuy = true;
					CheckCashLimit(Item002);
				}
			}
			else
			{
				AndroidUtil.ShowAlertDialog ("Error", "네트워크 오류");
			}
		}
	}

	public void OnBtnBuyItem03()
	{
		if (m_bBtnBuy == false)
		{
			if (MyNetWork.Instance.g_ClientSocket.Connected)
			{
				if (MyNetWork.Instance.g_NetWorkStream.CanRead)
				{
					SendStartBuyItem();
					m_bBtnBuy = true;
					CheckCashLimit(Item003);
				}
			}
			else
			{
				AndroidUtil.ShowAlertDialog ("Error", "네트워크 오류");
			}
		}
	}

	public void OnBtnBuyItem04()
	{
		if (m_bBtnBuy == false)
		{
			if (MyNetWork.Instance.g_ClientSocket.Connected)
			{
				if (MyNetWork.Instance.g_NetWorkStream.CanRead)
				{
					SendStartBuyItem();
					m_bBtnBuy = true;
					CheckCashLimit(Item004);
				}
			}
			else
			{
				AndroidUtil.ShowAlertDialog ("Error", "네트워크 오류");
			}
		}
	}

	private void CheckCashLimit(string id)
	{
		Packet.cs_cash_limit_check send = new Packet.cs_cash_limit_check();
		send.ph.nSize = System.Runtime.InteropServices.Marshal.SizeOf(send);
		send.ph.nType = Packet.NO_CS_CASH_LIMIT_CHECK;
		send.productId = id;
		MyNetWork.Instance.SendPacket(MyNetWork.Instance.StructureToByte(send), send.ph.nSize,null);
	}

	/// <summary>
	/// Server reply to CheckCashLimit. A non-negative code starts the store purchase for the
	/// returned product id. Codes -1 to -4 map to limit exceeded, parameter error, DB error and
	/// unknown item code, and any other negative code leaves the message null. The flag is cleared
	/// only on the error path.
	/// </summary>
	public void OnCashLimitCheckResult(System.Runtime.InteropServices.GCHandle pinnedPacket) {
		
		Packet.sc_cash_limit_check receive = (Packet.sc_cash_limit_check)System.Runtime.InteropServices.Marshal.PtrToStructure(pinnedPacket.AddrOfPinnedObject(), typeof(Packet.sc_cash_limit_check));
		
		if (receive.errorcode >= 0) //ok
		{
			IAPController.Purchase(receive.productId);
		}
		else
		{
			string error = null;
			switch (receive.errorcode)
			{
			case -1: error = "한도초과"; break;
			case -2: error = "파라미터 오류"; break;
			case -3: error = "DB 에러"; break;
			case -4: error = "존재하지 않는 아이템 코드입니다"; break;
			}
			m_bBtnBuy = false;
			AndroidUtil.ShowAlertDialog("구매오류", error);
		}
	}

	public void getLimitMoney()
	{
		StartCoroutine("getLimitMoney2");
	}

	IEnumerator getLimitMoney2()
	{
		// Fetches this month's spent amount for the current user index and shows it with digit
		// grouping. For example, 1500000 becomes 1,500,000원 under a culture that groups with
		// commas.
		string urlStr = GameData.Instance.g_strWebURL + "item_month_cash.php?IDX=" + GameData.Instance.g_iMyIDX.ToString();
		WWW www = new WWW(urlStr);
		
		while(!www.isDone)
		{
			yield return www;
		}
		if (string.IsNullOrEmpty(www.error))
		{
			
			JSONObject jsonOb = JSONObject.Parse(www.text);
			int nCode = int.Parse(jsonOb.GetString("ErrorCode"));
			
			int iLimit = int.Parse(jsonOb.GetString("MONTHCASH"));
			m_label_LimitMoney.text = "당월 결제금액 " + NumChgMoney2(iLimit, true);
		}
	}

	public static bool isInited
	{
		get {
			return _isInited;
		}
	}

	/// <summary>
	/// Store success callback. It forwards the receipt to the server for verification instead of
	/// granting anything locally.
	/// </summary>
	static void OnPurchaseProduct(UnityEngine.Purchasing.Product p)
	{	
		SendBuyProduct(p);
	}

	static void OnPurchaseFailed (UnityEngine.Purchasing.Product p)
	{
		Instance.m_bBtnBuy = false;
    }
	
	public static void OnReceiptCheckResult(System.Runtime.InteropServices.GCHandle pinned) 
	{
		
		// Codes 200 and -1 both count as accepted. Either one consumes the store product,
		// refreshes the monthly total, copies money, level and item flag from the reply and
		// redraws the lobby. Any other code changes nothing, but the buy flag is cleared in every
		// case.
		Packet.sc_receipt_check receive = (Packet.sc_receipt_check)System.Runtime.InteropServices.Marshal.PtrToStructure(pinned.AddrOfPinnedObject(), typeof(Packet.sc_receipt_check));
		
		switch(receive.ErrorCode)
		{
		case 200:
		case -1:
			IAPController.Consume(receive.productId);
			Instance.getLimitMoney();
			GameData.Instance.g_lMoney = receive.Info.Money;
			GameData.Instance.g_iLV = receive.Info.Level;
			GameData.Instance.g_iIsItem = receive.Info.Item;
			Lobby.Instance.DrawMyInfo();

			break;
		default:
			break;
		}
		Instance.m_bBtnBuy = false;
    }

	public static void SendBuyProduct(UnityEngine.Purchasing.Product p) 
	{
		// The receipt is JSON nested three levels deep. Its Payload string holds a json string,
		// and that string holds productId and purchaseToken. A missing key throws
		// KeyNotFoundException.
		var receiptData = MiniJson.Deserialize(p.receipt) as Dictionary<string, object>; 
		var wrapper = MiniJson.Deserialize(receiptData["Payload"].ToString()) as Dictionary<string, object>;
		var	    json = MiniJson.Deserialize(wrapper["json"].ToString()) as Dictionary<string, object>;
		
		Packet.cs_receipt_check packet = new Packet.cs_receipt_check();
		packet.ph.nSize = System.Runtime.InteropServices.Marshal.SizeOf(typeof(Packet.cs_receipt_check));
		packet.ph.nType = Packet.NO_CS_RECEIPT_CHECK;
		packet.productId = json["productId"].ToString();
		packet.purchaseToken = json["purchaseToken"].ToString();
		MyNetWork.Instance.SendPacket(MyNetWork.Instance.StructureToByte(packet), packet.ph.nSize,null);
	}

	public void OnBtnRANK_Close()
	{
		m_obj_Ranking.SetActive(false);
	}

	IEnumerator set_RankList()
	{
		
		string urlStr = GameData.Instance.g_strWebURL + "total_ranking.php";
		WWW www = new WWW(urlStr);
		while(!www.isDone)
		{
			yield return www;
		}
		
		if (string.IsNullOrEmpty(www.error))
		{
			JSONObject jsonOb = JSONObject.Parse(www.text);
			// Entries are keyed by their index as a string, "0" to TOTAL_COUNT-1. Each one becomes
			// a RankItem row whose children 0–3 are level sprite, rank, nick and money in Korean
			// units.
			int cnt = int.Parse(jsonOb.GetString("TOTAL_COUNT"));
			
			for(int i = 0; i < cnt; i++)
			{	
				JSONObject jsonDBData = jsonOb.GetObject(i.ToString());
				
				GameObject obj = Resources.Load("Prefabs/RankItem") as GameObject;
				GameObject tmpobj = NGUITools.AddChild(m_obj_TotalRank, obj);
				tmpobj.name = i.ToString();
				
				tmpobj.transform.GetChild(0).transform.GetComponent<UISprite>().spriteName = "LV_" + jsonDBData.GetString("LEVEL");
				tmpobj.transform.GetChild(1).transform.GetComponent<UILabel>().text = (jsonDBData.GetNumber("RANK")).ToString() + "위";
				tmpobj.transform.GetChild(2).transform.GetComponent<UILabel>().text = jsonDBData.GetString("NICK");
				tmpobj.transform.GetChild(3).transform.GetComponent<UILabel>().text = NumChgMoney(long.Parse(jsonDBData.GetString("MONEY")), false);

				m_obj_TotalRank.transform.GetComponent<UIWrapContent>().SortArrayNum();
			}
			
		}
		

	}

	IEnumerator set_RankList2()
	{
		string urlStr = GameData.Instance.g_strWebURL + "season_ranking.php";
		WWW www = new WWW(urlStr);
		while(!www.isDone)
		{
			yield return www;
		}
		
		if (string.IsNullOrEmpty(www.error))
		{
			JSONObject jsonOb = JSONObject.Parse(www.text);
			int cnt = int.Parse(jsonOb.GetString("SEASON_COUNT"));
			
			for(int i = 0; i < cnt; i++)
			{	
				JSONObject jsonSeasonData = jsonOb.GetObject(i.ToString());
				
				// Same as set_RankList but for the season list, using the RankItem2 prefab and
				// SEASON_COUNT.
				GameObject obj = Resources.Load("Prefabs/RankItem2") as GameObject;
				GameObject tmpobj = NGUITools.AddChild(m_obj_SeasonRank, obj);
				tmpobj.name = i.ToString();
				
				tmpobj.transform.GetChild(0).transform.GetComponent<UISprite>().spriteName = "LV_" + jsonSeasonData.GetString("LEVEL");
				tmpobj.transform.GetChild(1).transform.GetComponent<UILabel>().text = (jsonSeasonData.GetNumber("RANK")).ToString() + "위";
				tmpobj.transform.GetChild(2).transform.GetComponent<UILabel>().text = jsonSeasonData.GetString("NICK");
				tmpobj.transform.GetChild(3).transform.GetComponent<UILabel>().text = NumChgMoney(long.Parse(jsonSeasonData.GetString("MONEY")), false);

				m_obj_SeasonRank.transform.GetComponent<UIWrapContent>().SortArrayNum();
			}
			
		}
		// Opens the ranking panel again even if the request failed.
		m_obj_Ranking.SetActive(true);

	}

	public void OnBtnSET_Close()
	{
		m_obj_Setting.SetActive(false);
	}

	public void ChgBGMSndOn()
	{
		GameData.Instance.g_iBGMSnd = 1;
		PlayerPrefs.SetInt("BGMSND", 1);
		m_obj_BGMOff.SetActive(false);
		Lobby.Instance.m_snd_BGM.Play();
	}
	public void ChgBGMSndOff()
	{
		GameData.Instance.g_iBGMSnd = 0;
		PlayerPrefs.SetInt("BGMSND", 0);
		m_obj_BGMOff.SetActive(true);
		Lobby.Instance.m_snd_BGM.Stop();
	}

	public void ChgEFFSndOn()
	{
		GameData.Instance.g_iEFFSnd = 1;
		PlayerPrefs.SetInt("EFFSND", 1);
		m_obj_EFFOff.SetActive(false);
	}
	public void ChgEFFSndOff()
	{
		GameData.Instance.g_iEFFSnd = 0;
		PlayerPrefs.SetInt("EFFSND", 0);
		m_obj_EFFOff.SetActive(true);
	}

	public void ChgPushOn()
	{
		GameData.Instance.g_iPush = 1;
		PlayerPrefs.SetInt("PUSH", 1);
		m_obj_PUSHOff.SetActive(false);
		// The preference is saved locally first. The coroutine then reports it to the server only
		// when the network check passes.
		StartCoroutine("CheckPushOnOff");
	}
	public void ChgPushOff()
	{
		GameData.Instance.g_iPush = 0;
		PlayerPrefs.SetInt("PUSH", 0);
		m_obj_PUSHOff.SetActive(true);
		StartCoroutine("CheckPushOnOff");
	}

	IEnumerator CheckPushOnOff()
	{
		
		if (MyNetWork.Instance.ChkNetWork())
		{
			// Sends the user index and the new push value (0 or 1) as query parameters.
			string urlStr = GameData.Instance.g_strWebURL + "push_setting.php?IDX=" + GameData.Instance.g_iMyIDX.ToString() + "&PUSH=" + GameData.Instance.g_iPush.ToString();
			
			WWW www = new WWW(urlStr);
			
			yield return www;
			
			if (string.IsNullOrEmpty(www.error))
			{
				JSONObject jsonOb = JSONObject.Parse(www.text);
				string result = jsonOb.GetString("ErrorCode");
				if(result == "0")
				{

				}
			}
		}
	}

	public void ChgMsgOn()
	{
		GameData.Instance.g_iMsg = 1;
		PlayerPrefs.SetInt("MSG", 1);
		m_obj_MSGOff.SetActive(false);
	}
	public void ChgMsgOff()
	{
		GameData.Instance.g_iMsg = 0;
		PlayerPrefs.SetInt("MSG", 0);
		m_obj_MSGOff.SetActive(true);
		// Forces the banner to count as expired so Update hides it on the next frame.
		roomMessageCnt = float.MaxValue;
	}

	public void OnBtnLogOut()
	{
		// Turns off auto-login and resets the network, so the next session starts from the login
		// screen.
		PlayerPrefs.SetInt("AutoLogIn", 0);
		Lobby.Instance.m_snd_BGM.Stop();
		GooglePlayServiceLogin.SignOut();
		m_obj_Setting.SetActive(false);
		Lobby.Instance.m_obj_Lobby.SetActive(false);
		Lobby.Instance.m_obj_LogIn.SetActive(true);
		LogIn.Instance.m_obj_LogIn.SetActive(true);
		MyNetWork.Instance.InitNetWork();
		
	}
	
	public void OnBtnSET_CustomerCenter()
	{
		string strUrl = "https://community.example/ArticleList.nhn?search.clubid=00000000&search.menuid=15&search.boardtype=Q";
		
		ShowWebPage(strUrl);
	}

	public void OnBtnSET_Content()
	{
		string strUrl = "https://community.example/ArticleList.nhn?search.clubid=00000000&search.menuid=1&search.boardtype=L";
		
		ShowWebPage(strUrl);
	}

	public void OnBtnShowRule()
	{
		m_obj_Rule.SetActive(true);
	}

	public void ShowWebPage(string a_strURL)
	{
		if(m_webView == null)
		{
			// The web view component is added once and reused for later pages. It fills the screen
			// and shows itself when loading completes.
			m_webView = this.gameObject.AddComponent<UniWebView>();
			
			m_webView.insets = new UniWebViewEdgeInsets(0, 0, 0, 0);
			m_webView.autoShowWhenLoadComplete = true;
		}
		
		m_webView.url = a_strURL;
		m_webView.Load();
		
	}

	public void OnBtnCloseWebPage()
	{
		// Needs a prior ShowWebPage call, since m_webView stays null until then.
		m_webView.Hide(false, UniWebViewTransitionEdge.None, 0.4f, null);
	}

	public void OnBtnCloseRule()
	{
		m_obj_Rule.SetActive(false);
	}
	public void SendSelChar()
	{
		// Sends only after SelectChar has stored a slot. The value sent is the 1-based slot
		// number.
		if(m_iSelChar >= 0)
		{
			Packet.cs_avatar_change packet = new Packet.cs_avatar_change();
			packet.ph.nSize = System.Runtime.InteropServices.Marshal.SizeOf(typeof(Packet.cs_avatar_change));
			packet.ph.nType = Packet.NO_CS_AVATAR_CHANGE;
			packet.Avatar = m_iSelChar;
			MyNetWork.Instance.SendPacket(MyNetWork.Instance.StructureToByte(packet), packet.ph.nSize,null);
			m_obj_popupSelCharbg.SetActive(false);
		}
	}
	
	public void OnBtnCharPopupClose()
	{
		m_obj_SelChar.SetActive(false);
	}
	
	public void OnBtnSelCharPopupClose()
	{
		m_obj_popupSelCharbg.SetActive(false);
	}
	
	public void OnBtnSendSelChar()
	{
		SendSelChar();
	}

	IEnumerator get_ItemRemainDay()
	{
		
		string urlStr = GameData.Instance.g_strWebURL + "item_date.php?IDX=" + GameData.Instance.g_iMyIDX.ToString();
		WWW www = new WWW(urlStr);
		
		while(!www.isDone)
		{
			yield return www;
		}
		
		if (string.IsNullOrEmpty(www.error))
		{
			JSONObject jsonOb = JSONObject.Parse(www.text);
			int nCode = int.Parse(jsonOb.GetString("ErrorCode"));
			if(nCode == 0)
			{
				string strDate = jsonOb.GetString("DATE");
				// A DATE of three characters or fewer leaves the defaults from DrawPopup in place;
				// a longer one is shown on all nine slots.
				if(strDate.Length > 3)
				{
					for(int i = 0; i < 9; ++i)
						m_label_Date[i].text = strDate;
				}
			}
		}
		// Runs even when the request fails, so slot 0 always ends as unlimited.
		m_label_Date[0].text = "무제한";
	}

	public void OnAlertBtnOK()
	{
		if(m_iExit > 0)
		{
			if(m_iExit == 2)
			{
				// 마켓으로 
				Application.OpenURL("market://details?id=com.example.cardgame");
			}
			Application.Quit();
		}
		else
		{
			m_label_Content.text = string.Empty;
			m_obj_Alert.SetActive(false);
		}
	}

	public void OnReconBtnRecon()
	{
		MyNetWork.Instance.m_bConnect = false;
		// Clearing m_bConnect before reloading the game scene lets the network layer connect
		// again.
		Application.LoadLevel("1_Game");
	}

	public void OnReconBtnCancel()
	{
		Application.Quit();
	}

	public void OnExitBtnYES()
	{
		m_obj_Exit.SetActive(false);
		Application.Quit();
	}
	
	public void OnExitBtnNO()
	{
		m_obj_Exit.SetActive(false);
	}

	
	public void OnBtnChgNick()
	{
		// Checks only a minimum length of 2 and a run of seven leading spaces. The server receives
		// the label text as typed.
		if(m_label_Nick.text.Length >= 2 && !m_label_Nick.text.StartsWith("       ")) 
		{
			Packet.cs_nick_change tmpPK = new Packet.cs_nick_change();
			tmpPK.ph.nSize = System.Runtime.InteropServices.Marshal.SizeOf(typeof(Packet.cs_nick_change));
			tmpPK.ph.nType = Packet.NO_CS_NICK_CHANGE;
			tmpPK.Nick = m_label_Nick.text;
			MyNetWork.Instance.SendPacket(MyNetWork.Instance.StructureToByte(tmpPK), tmpPK.ph.nSize,null);
		}
		else
		{
			DrawPopup(Popup.POPUP.ALERT, "별명은 2~8글자 입니다.", 0);
		}
	}

	public void OnBtnReGame()
	{
		// Replay charges the table money before finishing the game. Exit finishes first and then
		// leaves the room.
		Game.Instance.SendTableMoneyCharge();
		Game.Instance.SendGameFinish();

		m_obj_ReGame.SetActive(false);
	}

	public void OnBtnReGameExit()
	{
		Game.Instance.SendGameFinish();
		Game.Instance.SendRoomOut();
		m_obj_ReGame.SetActive(false);
	}

	public void ShowRoomMessage(System.Runtime.InteropServices.GCHandle handle)
	{
		// The pinned buffer is read as a high-room notice. It is shown only when messages are
		// enabled, and the timer is reset so Update hides it after 5 seconds.
		Packet.sc_highroom_make rev = (Packet.sc_highroom_make)System.Runtime.InteropServices.Marshal.PtrToStructure(handle.AddrOfPinnedObject(), typeof(Packet.sc_highroom_make));
		if(GameData.Instance.g_iMsg == 1)
		{
			m_label_RoomMessage.text = rev.HighRoom;
			m_obj_RoomMessage.SetActive(true);
			roomMessageCnt = 0f;
		}
	}

	//========= 기타
	string NumChgMoney(long a_iMoney, bool a_bComma)
	{
		// Zero or negative amounts give "0" plus the suffix. With a_bComma false the amount is
		// split into 10^12, 10^8 and 10^4 units, and zero parts are skipped. For example,
		// 1234567890 becomes 12억3456만7890환.
		string strValue = "0";
		if(a_iMoney > 0)
		{
			if (a_bComma)
			{
				strValue = string.Format("{0:n0}", a_iMoney);
			}
			else
			{
				long Jo = a_iMoney / 1000000000000;
				a_iMoney %= 1000000000000;
				long Uk = a_iMoney / 100000000;
				a_iMoney %= 100000000;
				long Man = a_iMoney / 10000;
				a_iMoney %= 10000;
				long Il = a_iMoney;
				string Temp = string.Empty;
				if(Jo > 0)
				{
					Temp = Temp + Jo.ToString() + "조";
				}
				if(Uk > 0)
				{
					Temp = Temp + Uk.ToString() + "억";
				}
				if(Man > 0)
				{
					Temp = Temp + Man.ToString() + "만";
				}
				if(Il > 0)
				{
					Temp = Temp + Il.ToString();
				}
				strValue = Temp;
			}
		}
		return strValue + "환";
	}


		/// <summary>
		/// Same conversion as NumChgMoney, but with the 원 suffix.
		/// </summary>
		string NumChgMoney2(long a_iMoney, bool a_bComma)
	{
		string strValue = "0";
		if(a_iMoney > 0)
		{
			if (a_bComma)
			{
				strValue = string.Format("{0:n0}", a_iMoney);
			}
			else
			{
				long Jo = a_iMoney / 1000000000000;
				a_iMoney %= 1000000000000;
				long Uk = a_iMoney / 100000000;
				a_iMoney %= 100000000;
				long Man = a_iMoney / 10000;
				a_iMoney %= 10000;
				long Il = a_iMoney;
				string Temp = string.Empty;
				if(Jo > 0)
				{
					Temp = Temp + Jo.ToString() + "조";
				}
				if(Uk > 0)
				{
					Temp = Temp + Uk.ToString() + "억";
				}
				if(Man > 0)
				{
					Temp = Temp + Man.ToString() + "만";
				}
				if(Il > 0)
				{
					Temp = Temp + Il.ToString();
				}
				strValue = Temp;
			}
		}
		return strValue + "원";
	}

}
