using System;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;
using static Play;

public class LoginTests
{
    [Fact]
    public void NewMember_JoinsAndLogsIn_ToTheLobbyWithTheNickPopup()
    {
        // A member without a nick lands in the lobby with the nick popup open and 10,000,000 to
        // start.
        LogIn("new1@example.com");
        Assert.False(Shown("Lobby/m_obj_LogIn"));
        Assert.True(Shown("Popup/m_obj_ChgNick"));
        Assert.Equal("10,000,000", Text("Lobby/m_label_Money"));
        // The '@' in the account goes URL-encoded as %40 in the join request.
        Assert.Contains("join.php?ID=new1%40example.com", Out.ToString());
        Assert.Contains("[Audio] Play m_snd_BGM", Out.ToString());
    }

    [Fact]
    public void MemberWithNick_ReachesTheLobby_AndTheNextStartLogsInByItself()
    {
        string strPrefs = Path.GetTempFileName();
        // The same prefs file is passed again so the second Start finds the stored auto-login.
        LogIn("yu~na+sutda@example.com", "별빛", strPrefs);
        // There is no click after this Start, so the lobby must come from the stored login alone.
        Start("yu~na+sutda@example.com", strPrefs);
        Until(() => Shown("Lobby/m_obj_Lobby"));
        Assert.False(Shown("Popup/m_obj_ChgNick"));
        Assert.Equal("별빛", Text("Lobby/m_label_Nick"));
    }

    [Fact]
    public void NoAccountNoWebOrNoGameServer_ShowTheLogInAgainOrTheAlert()
    {
        Start(null);
        Until(() => Shown("LogIn/m_obj_LogIn"));
        Do("click LogIn ConncetButtonPress");
        Assert.True(Shown("LogIn/m_obj_LogIn"));
        // The default 9 tells an unset key apart from a stored 0.
        Assert.Equal(0, PlayerPrefs.GetInt("AutoLogIn", 9));

        Start("noweb@example.com");
        Until(() => Shown("LogIn/m_obj_LogIn"));
        // Nothing listens on this port, so the web request fails and shows the network alert.
        GameData.Instance.g_strWebURL = "http://127.0.0.1:" + FreePort() + "/AllinSutda/";
        Do("click LogIn ConncetButtonPress");
        Until(() => Shown("Popup/m_obj_Alert"));
        Assert.Equal("네트워크 불량", Text("Popup/m_label_Content"));
        Assert.True(Shown("LogIn/m_obj_LogIn"));
        Assert.Equal(0, PlayerPrefs.GetInt("AutoLogIn", 9));

        // This account is refused by the web join, which reports code 1.
        Start("nobody");
        Until(() => Shown("LogIn/m_obj_LogIn"));
        Do("click LogIn ConncetButtonPress");
        Until(() => Shown("Popup/m_obj_Alert"));
        Assert.Equal("JoinMembers Failed : 1", Text("Popup/m_label_Content"));
        Do("click Popup OnAlertBtnOK");
        Assert.True(Shown("LogIn/m_obj_LogIn"));

        Start("down@example.com");
        GameData.Instance.g_iServerPort = FreePort();
        Until(() => Shown("LogIn/m_obj_LogIn"));
        Do("click LogIn ConncetButtonPress");
        Until(() => Shown("Popup/m_obj_Alert"));
        Assert.StartsWith("서버와의 접속이 종료되었습니다.", Text("Popup/m_label_Content"));
    }

    [Fact]
    public void Upkeep_PingsEveryFourSeconds_AndWarnsAfterThreeHours()
    {
        LogIn("ping@example.com");
        // 10799 seconds plus the frames Until runs reach the three-hour mark. The warning then
        // hides after five more seconds.
        Host.Skip(10799);
        Until(() => Shown("MyNetWork/m_obj_Warning"));
        Host.Skip(5);
        Host.Frame();
        Assert.False(Shown("MyNetWork/m_obj_Warning"));

        Host.Skip(4);
        Host.Frame();
        Until(() => Out.ToString().Contains("11111111111> " + Packet.NO_SC_PING));
        Assert.Contains("[tcp] " + Packet.NO_CS_PING + " from " + Me.Idx, Out.ToString());
    }

    [Fact]
    public void DroppedConnection_ShowsReconnect_AndReconnectSignsInAgain()
    {
        LogIn("drop@example.com", "끊김");
        Do("click Popup DrawPopup SHOP \"\" 0", "click Popup OnBtnSHOP_Close");
        // Half a second on a live connection must not raise the reconnect popup.
        Host.Run(0.5f);
        Assert.False(Shown("Popup/m_obj_Reconnect"));

        // This closes the server's side of the connection. The next shop round trip finds it gone.
        Me.Conn.Close();
        Do("click Popup DrawPopup SHOP \"\" 0", "click Popup OnBtnSHOP_Close");
        Until(() => Shown("Popup/m_obj_Reconnect"));
        Do("click Popup OnReconBtnCancel");
        Assert.True(Host.QuitRequested);

        LogIn("drop@example.com");
        Me.Conn.Close();
        // Each pass skips four seconds so a ping fires on the closed socket. The sleep gives the
        // socket error time to arrive.
        Until(() => { Host.Skip(4); Thread.Sleep(20); return Shown("Popup/m_obj_Reconnect"); });
        Do("click Popup OnReconBtnRecon");
        GameData.Instance.g_iServerPort = Port;
        Until(() => Shown("Lobby/m_obj_Lobby"));
        // The nick comes back from the server's record of the first session.
        Assert.Equal("끊김", Text("Lobby/m_label_Nick"));
    }

    [Fact]
    public void LogOut_ShowsTheLogInAgain()
    {
        LogIn("out@example.com");
        Do("click Popup OnBtnLogOut");
        Assert.True(Shown("LogIn/m_obj_LogIn"));
        Assert.True(Shown("Lobby/m_obj_LogIn"));
        Assert.False(Shown("Lobby/m_obj_Lobby"));
        Assert.False(MyNetWork.Instance.m_bConnect);
        Assert.Equal(0, PlayerPrefs.GetInt("AutoLogIn"));
        Assert.Contains("[Audio] Stop m_snd_BGM", Out.ToString());
    }
}
