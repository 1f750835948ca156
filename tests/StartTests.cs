/*
 * Covers start-up: the notice and login shown when the server's version matches, and the update
 * alert, market link and quit when it differs. It also covers the disconnect alert when nothing
 * listens on the web port. The second test checks that only the exit popup's YES requests a quit.
 */
using UnityEngine;
using Xunit;
using static Play;

public class StartTests
{
    [Fact]
    public void Start_ShowsTheNoticeAndLogIn_OrSendsAnOldVersionToTheMarket_OrAlertsWithoutTheServer()
    {
        Server.Version = "4.20";
        // The verbatim string holds \r\n as literal characters, which the notice alert must show
        // as line breaks.
        Server.Msg = @"점검 안내\r\n오늘 밤 두 시";
        try
        {
            Start(null);
            Until(() => Shown("LogIn/m_obj_LogIn"));
            Assert.Contains("[AlertDialog] 공지사항\n점검 안내\n오늘 밤 두 시", Out.ToString());

            // A different version holds the login back.
            Server.Version = "4.19";
            Start(null);
            Until(() => Shown("Popup/m_obj_Alert"));
            Assert.Equal("현재 버전과 다릅니다. 업데이트 하신 후에 다시 접속하시기 바랍니다.", Text("Popup/m_label_Content"));
            Assert.False(Shown("LogIn/m_obj_LogIn"));
            Do("click Popup OnAlertBtnOK");
            Assert.Contains("[OpenURL] market://details?id=com.example.cardgame", Out.ToString());
            Assert.True(Host.QuitRequested);

            Host.Clear();
            // FreePort returns a port with nothing listening, so the client can't reach the web
            // server.
            Example.Start(null, "http://127.0.0.1:" + FreePort() + "/AllinSutda/", "127.0.0.1", System.IO.Path.GetTempFileName());
            Until(() => Shown("Popup/m_obj_Alert"));
            Assert.StartsWith("서버와의 접속이 종료되었습니다.", Text("Popup/m_label_Content"));
            Assert.False(Shown("LogIn/m_obj_LogIn"));
        }
        finally
        {
            // Restored so that later tests start with the matching version and no notice.
            Server.Version = "4.20";
            Server.Msg = "";
        }
    }

    [Fact]
    public void AlertAndExitButtons_CloseOrQuit()
    {
        Start(null);
        Host.Frame();
        Do("click Popup DrawPopup ALERT 알림 0", "click Popup OnAlertBtnOK");
        Assert.False(Shown("Popup/m_obj_Alert"));
        Assert.False(Host.QuitRequested);
        Do("click Popup DrawPopup EXIT \"\" 0", "click Popup OnExitBtnNO");
        Assert.False(Shown("Popup/m_obj_Exit"));
        Assert.False(Host.QuitRequested);
        Do("click Popup DrawPopup EXIT \"\" 0", "click Popup OnExitBtnYES");
        Assert.True(Host.QuitRequested);
    }
}
