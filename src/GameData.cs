/// <summary>
/// Holds the client's shared session state: connection settings, the signed-in player's profile,
/// and the sound, push and message settings. Instance creates the single object on first use, and
/// other classes read and write its public fields directly. g_iChar starts at 1 until a login reply
/// replaces it.
/// </summary>
public class GameData
{
    static GameData s_Instance;

    public static GameData Instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = new GameData();
            }
            return s_Instance;
        }
    }

    // 접속
    public int g_iLogIn;
    public string g_strWebURL;
    public string g_strServerIP;
    public int g_iServerPort;
    public int g_iViewState;
    public string g_strEvent;

    // 내 정보
    public string g_strID;
    public bool g_bNick;
    public int g_iMyIDX;
    public string g_strNick;
    public long g_lMoney;
    public long g_lTodayMoney;
    public int g_iLV;
    public int g_iIsItem;
    public int g_iChar = 1;

    // 설정
    public int g_iBGMSnd;
    public int g_iEFFSnd;
    public int g_iPush;
    public int g_iMsg;
}
