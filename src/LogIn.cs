/*
 * Drives start-up and sign-in. Awake points GameData at saved or default server addresses and
 * starts ChkVer. ChkVer fetches a pre-info JSON, shows any notice, and then either stops on a
 * version mismatch or begins sign-in: automatically when the AutoLogIn preference is 1, otherwise
 * by showing the login panel. A successful platform sign-in calls LoginSuccess, which stores the
 * account email as the user ID and runs CheckMembers against the web server. Known members go
 * straight to Lobby.SendLogIn, while unknown IDs are registered by SignIn first. Failures reopen
 * the panel and clear AutoLogIn, so the next launch waits for a button press.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Net.Sockets;
using System.Text;
using Boomlagoon.JSON;

public class LogIn : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance's Awake; any later instance leaves it pointing at the first one.
    /// </summary>
    public static LogIn Instance;
    public Texture2D bigPicture;

    public GameObject m_obj_LogIn;
    public UILabel m_label_UserID;
    public UILabel m_label_UserPW;

    /// <summary>
    /// Compared as an exact string with the server's VER field, so a server value of "4.2" would
    /// not match "4.20".
    /// </summary>
    private string APP_VERSION = "4.20";

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }

        // The callbacks are registered before any SignIn call, because ChkVer can start an
        // automatic sign-in as soon as the version check returns.
        GooglePlayServiceLogin.Init(LoginSuccess, LoginFailed);

        GameData.Instance.g_iLogIn = 0;
        // Stored preferences override the built-in defaults, but the port always comes from
        // Packet.MY_PORT rather than from preferences.
        GameData.Instance.g_strWebURL = PlayerPrefs.GetString("WebURL", "http://203.0.113.10/AllinSutda/");
        GameData.Instance.g_strServerIP = PlayerPrefs.GetString("ServerIP", "203.0.113.10");
        GameData.Instance.g_iServerPort = Packet.MY_PORT;

        FirebaseMessageCtrl.Init();

        StartCoroutine("ChkVer");
    }

    private IEnumerator ChkVer()
    {
        // The panel stays hidden while the version check is in flight, so sign-in cannot start
        // before the check finishes.
        m_obj_LogIn.SetActive(false);

        string urlStr = GameData.Instance.g_strWebURL + "preinfo.php";
        Debug.Log("Url " + urlStr);

        WWW www = new WWW(urlStr);
        yield return www;

        if (String.IsNullOrEmpty(www.error))
        {
            //버전체크
            JSONObject obj = JSONObject.Parse(www.text);

            string strVersion = obj.GetString("VER");
            string strMsg = obj.GetString("MSG");
            string strEvent = obj.GetString("EVENT");

            // A message of five characters or fewer is treated as no notice. The server sends line
            // breaks as literal backslash sequences, and these are turned into real newlines.
            if (strMsg.Length > 5)
            {
                AndroidUtil.ShowAlertDialog("공지사항", strMsg.Replace(@"\r\r", "\n").Replace(@"\r\n", "\n"));
            }

            // Cleared first so that event text from an earlier check does not survive when the
            // server sends none.
            GameData.Instance.g_strEvent = string.Empty;
            if (strEvent.Length > 5)
            {
                GameData.Instance.g_strEvent = strEvent.Replace(@"\r\n", "\n");
            }

            Debug.Log(strVersion + " " + APP_VERSION);

            if (strVersion != APP_VERSION)
            {
                DrawAlert("현재 버전과 다릅니다. 업데이트 하신 후에 다시 접속하시기 바랍니다.", 2);
            }
            else
            {
                // AutoLogIn is 1 only after an earlier LoginSuccess; passing true asks the helper
                // for a sign-in without the button press.
                if (PlayerPrefs.GetInt("AutoLogIn", 0) == 1 )
                {
                    // AutoLogin
                    GooglePlayServiceLogin.SignIn(true);
                }
                else
                {
                    m_obj_LogIn.SetActive(true);
                }
            }
        }
        else
        {
            DrawAlert("서버와의 접속이 종료되었습니다. 네트워크를 상태를 확인 후에 다시 접속해 주십시요.", 1);
        }
    }

    public void ConncetButtonPress()
    {
        GameData.Instance.g_iLogIn = 0;

        m_obj_LogIn.SetActive(false);

        // ChkNetWork shows its own alert when the device is offline, so in that case the panel
        // simply stays hidden and sign-in is not attempted.
        if (MyNetWork.Instance.ChkNetWork())
        {
            GooglePlayServiceLogin.SignIn(false);
        }
    }

    private IEnumerator CheckMembers()
    {
        if (MyNetWork.Instance.ChkNetWork())
        {
            // The ID and the push registration ID are each passed through GetEncodedString (UTF-8,
            // then Base64, then URL escaping) before they go into the query.
            string urlStr = GameData.Instance.g_strWebURL + "check_id.php?ID=" + GetEncodedString(GameData.Instance.g_strID) + "&REGID=" + GetEncodedString(FirebaseMessageCtrl.GetRegID());
            Debug.Log("firebase id : " + FirebaseMessageCtrl.GetRegID());
            WWW www = new WWW(urlStr);
            yield return www;

            if (String.IsNullOrEmpty(www.error))
            {
                JSONObject obj = JSONObject.Parse(www.text);
                string ErrorCode = obj.GetString("ErrorCode");
                Debug.Log("errorcode : " + ErrorCode);

                // Codes 0 and 1 both continue to the socket login and differ only in whether the
                // account already has a nickname. Code 2 means no account exists, so SignIn
                // registers one first and then logs in.
                switch (ErrorCode)
                {
                    case "0": //닉네임 있고 회원
                        GameData.Instance.g_bNick = true;
                        Lobby.Instance.SendLogIn();
                        break;
                    case "1": //닉네임 없고 회원           
                        GameData.Instance.g_bNick = false;
                        Lobby.Instance.SendLogIn();
                        break;
                    case "2": //회원 아님.
                        if (MyNetWork.Instance.ChkNetWork())
                        {
                            StartCoroutine("SignIn");
                        }
                        break;
                    default:
                        // Any other code reopens the login panel and turns off auto-login before
                        // the alert is shown.
                        LoginFailed();
                        DrawAlert("CheckMembers Failed : " + ErrorCode, 0);
                        break;
                }
            }
            else
            {
                LoginFailed();
                DrawAlert("네트워크 불량", 0);
            }
        }
        else
        {
            DrawAlert("네트워크 불량", 1);
        }
    }

    /// <summary>
    /// Registers the ID with join.php; unlike CheckMembers, the ID is only URL-escaped, without
    /// Base64. On success it stores the ID, writes default-on sound, push and message settings to
    /// both preferences and GameData, and goes on to the socket login with no nickname. On a server
    /// error code it signs out of the platform, disables auto-login and shows the panel again.
    /// </summary>
    private IEnumerator SignIn()
    {
        string urlStr = GameData.Instance.g_strWebURL + "join.php?ID=" + Uri.EscapeDataString(GameData.Instance.g_strID);
        WWW www = new WWW(urlStr);
        yield return www;

        if (String.IsNullOrEmpty(www.error))
        {
            JSONObject obj = JSONObject.Parse(www.text);
            string ErrorCode = obj.GetString("ErrorCode");

            if (ErrorCode == "0")
            {
                PlayerPrefs.SetString("NewAllInSutda", GameData.Instance.g_strID);
                PlayerPrefs.SetInt("BGMSND", 1);
                PlayerPrefs.SetInt("EFFSND", 1);
                PlayerPrefs.SetInt("PUSH", 1);
                PlayerPrefs.SetInt("MSG", 1);

                GameData.Instance.g_iBGMSnd = 1;
                GameData.Instance.g_iEFFSnd = 1;
                GameData.Instance.g_iPush = 1;
                GameData.Instance.g_iMsg = 1;

                GameData.Instance.g_bNick = false;
                Lobby.Instance.SendLogIn();
            }
            else
            {
                PlayerPrefs.SetInt("AutoLogIn", 0);  
                GooglePlayServiceLogin.SignOut();
                m_obj_LogIn.SetActive(true);

                string msg = "JoinMembers Failed : " + ErrorCode;
                DrawAlert(msg, 0);
            }
        }
        else
        {
            LoginFailed();
            DrawAlert("네트워크 불량", 0);
        }
    }

    /// <summary>
    /// Forwards the message and exit code unchanged to the alert popup; callers in this class pass
    /// 0, 1 or 2.
    /// </summary>
    public void DrawAlert(string a_strContent, int a_iExit)
    {
        Popup.Instance.DrawPopup(Popup.POPUP.ALERT, a_strContent, a_iExit);
    }

    /// <summary>
    /// Callback for a successful platform sign-in. AutoLogIn is set to 1 straight away, before
    /// CheckMembers has finished; a later membership or join failure resets it to 0.
    /// </summary>
    void LoginSuccess() {
        //user email get for google play service
        GameData.Instance.g_strID = GooglePlayServiceLogin.Email();
        StartCoroutine(CheckMembers());

        PlayerPrefs.SetInt("AutoLogIn", 1);
    }

    /// <summary>
    /// Callback for a failed sign-in, and also the shared failure path of the web checks: it shows
    /// the panel again and clears auto-login.
    /// </summary>
    void LoginFailed()
    {
        m_obj_LogIn.SetActive(true);

        PlayerPrefs.SetInt("AutoLogIn", 0);
    }

    /// <summary>
    /// Example: "ab" gives the bytes 61 62, which Base64 turns into "YWI=" and escaping turns into
    /// "YWI%3D". Escaping after Base64 matters because Base64 output can contain +, / and =.
    /// </summary>
    static public string GetEncodedString<T>(T src)
    {
        return System.Uri.EscapeDataString(System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(src.ToString())));
    }
}
