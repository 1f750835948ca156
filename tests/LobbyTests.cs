/*
 * Signs in against the loopback server and checks the lobby's popups: nickname rules, character
 * choice, settings, ranking, channel limits and item purchase. The last test covers lobby packets
 * sent from a Peer. Answers come back over the network some frames later, so most checks poll with
 * Until after Do commands.
 */
using UnityEngine;
using Xunit;
using static Packet;
using static Play;

public class LobbyTests
{
    [Fact]
    public void Nick_TooShortOrTaken_IsRefused_ElseKept()
    {
        // The first login claims a nick so that the second account can be refused it. A
        // one-character nick is refused at once without a server round trip, while a taken nick is
        // refused only after the answer arrives, leaving the nick popup open.
        LogIn("taken@example.com", "임자");
        LogIn("nick2@example.com");
        Do("type Popup/m_label_Nick 별", "click Popup OnBtnChgNick");
        Assert.Equal("별명은 2~8글자 입니다.", Text("Popup/m_label_Content"));
        Do("click Popup OnAlertBtnOK", "type Popup/m_label_Nick 임자", "click Popup OnBtnChgNick");
        Until(() => Shown("Popup/m_obj_Alert"));
        Assert.Equal("이미 사용중인 별명입니다.", Text("Popup/m_label_Content"));
        Assert.True(Shown("Popup/m_obj_ChgNick"));
        Do("click Popup OnAlertBtnOK", "type Popup/m_label_Nick 새별", "click Popup OnBtnChgNick");
        Until(() => !Shown("Popup/m_obj_ChgNick"));
        Assert.Equal("새별", Text("Lobby/m_label_Nick"));
        Assert.True(GameData.Instance.g_bNick);
    }

    [Fact]
    public void Character_IsChosenAndSent()
    {
        LogIn("char@example.com", "캐릭");
        // For a new account, character 0 is open and character 2 locked; the date labels fill once
        // the item data arrives.
        Do("click Popup DrawPopup CHAR \"\" 0");
        Assert.False(Shown("Popup/m_obj_LockSelChar[0]"));
        Assert.True(Shown("Popup/m_obj_LockSelChar[2]"));
        Until(() => Text("Popup/m_label_Date[0]") == "무제한");
        Assert.Equal("아이템없음", Text("Popup/m_label_Date[1]"));
        Do("click Popup/m_obj_SelChar/3 OnBtnClick", "click Popup OnBtnSendSelChar");
        Until(() => !Shown("Popup/m_obj_SelChar"));
        Assert.Equal("char_3", Obj("Lobby/m_sprite_Char").GetComponent<UISprite>().spriteName);
        Assert.Equal(3, Me.Avatar);
    }

    [Fact]
    public void Settings_ShowTheToggles_AndSwitchSoundPushAndPages()
    {
        LogIn("set@example.com", "설정");
        Do("click Popup DrawPopup SETTING \"\" 0");
        Assert.Equal("set@example.com", Text("Popup/m_label_ID"));
        Assert.False(Shown("Popup/m_obj_BGMOff"));
        // BGM stops at once, but the push change reaches the server's member record only after a
        // round trip, hence the Until on Me.Push.
        Do("click Popup ChgBGMSndOff", "click Popup ChgPushOff", "click Popup ChgMsgOff", "click Popup OnBtnShowRule");
        Assert.False(Obj("Lobby/m_snd_BGM").GetComponent<AudioSource>().isPlaying);
        Assert.True(Shown("Popup/m_obj_BGMOff") && Shown("Popup/m_obj_MSGOff") && Shown("Popup/m_obj_Rule"));
        Until(() => Me.Push == 0);
        Do("click Popup ChgBGMSndOn", "click Popup OnBtnCloseRule", "click Popup OnBtnSET_CustomerCenter");
        Assert.True(Obj("Lobby/m_snd_BGM").GetComponent<AudioSource>().isPlaying);
        // Both switches persist in PlayerPrefs: BGM back on as 1, messages still off as 0.
        Assert.Equal(1, PlayerPrefs.GetInt("BGMSND"));
        Assert.Equal(0, PlayerPrefs.GetInt("MSG"));
        Assert.Contains("[UniWebView] https://community.example/ArticleList.nhn?search.clubid=00000000&search.menuid=15", Out.ToString());
        Do("click Popup OnBtnSET_Close");
        Assert.False(Shown("Popup/m_obj_Setting"));
    }

    [Fact]
    public void Ranking_FillsBothListsFromTheServer()
    {
        LogIn("rank1@example.com", "부자");
        Do("click Popup DrawPopup RANKING \"\" 0");
        Assert.True(Shown("Popup/m_obj_Ranking"));
        // Each member the server knows adds one row to both lists. This account's row sits at its
        // index in s_listMember and reads index + 1 as its rank.
        int iCount = Server.s_listMember.Count;
        Until(() => Obj("Popup/m_obj_TotalRank").transform.childCount == iCount && Obj("Popup/m_obj_SeasonRank").transform.childCount == iCount);
        int iRank = Server.s_listMember.FindIndex(m => m.Nick == "부자");
        Assert.Equal(iRank + 1 + "위", Text("Popup/m_obj_TotalRank/" + iRank + "/Rank"));
        Assert.Equal("1000만환", Text("Popup/m_obj_TotalRank/" + iRank + "/Money"));
        Assert.Equal("LV_1", Obj("Popup/m_obj_TotalRank/0/Level").GetComponent<UISprite>().spriteName);
    }

    [Fact]
    public void Channel_OverTheLossLimitOrShortOfMoney_IsRefused_ElseTheTableShows()
    {
        LogIn("chan@example.com", "입장");
        // A loss one past -9990000000 is refused for channel 2, while exactly -9990000000 is let
        // in below. Channel 5 is refused for money even with no loss.
        GameData.Instance.g_lTodayMoney = -9990000001L;
        Do("click Lobby/m_obj_Lobby/2 OnBtnClick");
        Assert.Equal("하루 손실한도를 초과하게 되어 해당채널 입장 불가합니다.", Text("Popup/m_label_Content"));
        GameData.Instance.g_lTodayMoney = 0;
        Do("click Popup OnAlertBtnOK", "click Lobby/m_obj_Lobby/5 OnBtnClick");
        Until(() => Shown("Popup/m_obj_Alert"));
        Assert.Equal("보유머니가 부족하여 입장할 수 없습니다.", Text("Popup/m_label_Content"));

        GameData.Instance.g_lTodayMoney = -9990000000L;
        Do("click Popup OnAlertBtnOK", "click Lobby/m_obj_Lobby/2 OnBtnClick");
        Until(() => Text("Game/m_label_Nick[0]") == "입장");
        Assert.True(Shown("Game/m_obj_Game") && Shown("Game/m_obj_Place[0]"));
        Assert.False(Shown("Lobby/m_obj_Lobby"));
        // Entering channel 2 sets the table minimum to 100,000.
        Assert.Equal(100000, Game.Instance.m_lMinMoney);
    }

    [Fact]
    public void BuyItem_UpdatesMyInfo_OrAlerts()
    {
        LogIn("item@example.com", "아이템");
        // Item 3 succeeds, leaving 7,000,000 and setting the item flag; item 8 fails, and the
        // alert carries code -1.
        Do("click Popup SendBuyItem 3");
        Until(() => Text("Lobby/m_label_Money") == "7,000,000");
        Assert.Equal(1, GameData.Instance.g_iIsItem);
        Do("click Popup SendBuyItem 8");
        Until(() => Shown("Popup/m_obj_Alert"));
        Assert.Equal("아이템 구매에 실패하였습니다. (-1)", Text("Popup/m_label_Content"));
    }

    [Fact]
    public void LobbyMessages_FromTheServer_ShowInTheLobby()
    {
        Start(null);
        Host.Frame();
        using Peer peer = new Peer(9);
        // Player info sets the nick and money. A free-money answer with ErrorCode 0 applies the
        // new money and alerts, while -1 shows the refusal.
        playerinfo info = new playerinfo { UserIdx = 9, Nick = "갱신", Money = 5000, Level = 2, Image = 4 };
        peer.Send(NO_SC_PLAYER_INFO, new sc_player_info { Info = info });
        Until(() => Text("Lobby/m_label_Nick") == "갱신");
        Assert.Equal("5,000", Text("Lobby/m_label_Money"));

        info.Money = 8000;
        peer.Send(NO_SC_FREE_MONEY, new sc_free_money { ErrorCode = 0, Player = info });
        Until(() => Shown("Popup/m_obj_Alert"));
        Assert.Equal("무료충전 되었습니다.", Text("Popup/m_label_Content"));
        Assert.Equal("8,000", Text("Lobby/m_label_Money"));
        peer.Send(NO_SC_FREE_MONEY, new sc_free_money { ErrorCode = -1, Player = info });
        Until(() => Text("Popup/m_label_Content").StartsWith("무료충전을 받을 수 없습니다."));

        // The high-room message shows only with messages on (g_iMsg = 1) and hides once
        // Host.Skip(5) has passed.
        GameData.Instance.g_iMsg = 1;
        peer.Send(NO_SC_HIGHROOM_MAKE, new sc_highroom_make { HighRoom = "고액방이 열렸습니다" });
        Until(() => Shown("Popup/m_obj_RoomMessage"));
        Assert.Equal("고액방이 열렸습니다", Text("Popup/m_label_RoomMessage"));
        Host.Skip(5);
        Until(() => !Shown("Popup/m_obj_RoomMessage"));

        // A lobby reconnect closes an open game and shows the lobby again.
        Game.Instance.m_obj_Game.SetActive(true);
        peer.Send(NO_SC_LOBBY_RECONN, new sc_lobby_reconn());
        Until(() => Shown("Lobby/m_obj_Lobby"));
        Assert.False(Shown("Game/m_obj_Game"));
    }
}
