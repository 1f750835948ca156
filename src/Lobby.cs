/*
 * Runs the lobby screen and the player's account state from server packets. Send methods fill a
 * fixed-layout packet struct, size it with Marshal.SizeOf and hand its bytes to MyNetWork. Recv
 * methods read a reply struct from a pinned buffer, copy its fields into GameData and redraw the
 * labels through DrawMyInfo. Awake shows the login panel and hides the lobby; a successful login
 * reply swaps the two, loads the settings from PlayerPrefs and starts the store. Replies to room
 * join and room create both go through IntoRoom, which either opens the Game screen or shows an
 * alert popup.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class Lobby : Packet
{
    public static Lobby Instance;

    public GameObject m_obj_Lobby;
    public GameObject m_obj_LogIn;
    public AudioSource m_snd_BGM;
    public bool m_bInitGame = false;

    public UILabel m_label_Nick;
    public UILabel m_label_Money;
    public UISprite m_sprite_Level;
    public UISprite m_sprite_Char;
    public UILabel m_label_Notice1;
    public UILabel m_label_Notice2;

    private void Awake()
    {
        // Only the first Lobby becomes Instance, but every Lobby still runs the panel setup below.
        if (Instance == null)
        {
            Instance = this;
        }

        m_obj_LogIn.SetActive(true);
        m_obj_Lobby.SetActive(false);
    }

    public void SendLogIn()
    {
        // The packet is sent only when ConnectToServer returns true; otherwise this method does
        // nothing.
        if (MyNetWork.Instance.ConnectToServer())
        {
            cs_login packet = new cs_login();
            // The header's size is the struct's marshalled size, and the same number is the byte
            // count handed to SendPacket.
            packet.ph.nSize = Marshal.SizeOf(typeof(cs_login));
            packet.ph.nType = NO_CS_LOGIN;
            packet.UserID = GameData.Instance.g_strID;
            packet.nVersion = VERSION;
            MyNetWork.Instance.SendPacket(MyNetWork.Instance.StructureToByte(packet), packet.ph.nSize, null);
        }
    }

    public void RecvLogIn(GCHandle a_gch)
    {
        // The handle must be pinned over a buffer that holds at least one full sc_login;
        // PtrToStructure copies from the buffer's start.
        sc_login packet = (sc_login)Marshal.PtrToStructure(a_gch.AddrOfPinnedObject(), typeof(sc_login));

        // ErrorCode 0 means success; any other code is shown inside the alert text.
        if (packet.ErrorCode == 0)
        {
            SetMyInfo(packet.Info);

            m_obj_LogIn.SetActive(false);
            m_obj_Lobby.SetActive(true);

            // BGMSND, EFFSND and PUSH read 0 when the key is missing, while MSG defaults to 1.
            // Music starts only when BGMSND is exactly 1.
            GameData.Instance.g_iBGMSnd = PlayerPrefs.GetInt("BGMSND");
            GameData.Instance.g_iEFFSnd = PlayerPrefs.GetInt("EFFSND");
            GameData.Instance.g_iPush = PlayerPrefs.GetInt("PUSH");
            GameData.Instance.g_iMsg = PlayerPrefs.GetInt("MSG", 1);
            if (GameData.Instance.g_iBGMSnd == 1)
            {
                m_snd_BGM.Play();
            }

            Popup.Instance.InitIAP();
            MyNetWork.Instance.m_iSecondTimer = 0;
            DrawMyInfo();

            // A player whose g_bNick is false gets the nickname popup right after login. In this
            // class, only a successful RecvChgNick sets g_bNick to true.
            if (!GameData.Instance.g_bNick)
            {
                Popup.Instance.DrawPopup(Popup.POPUP.CHGNICK, string.Empty, 0);
            }
            if (!string.IsNullOrEmpty(GameData.Instance.g_strEvent))
            {
                AndroidUtil.ShowAlertDialog("이벤트", GameData.Instance.g_strEvent);
            }
        }
        else
        {
            DrawAlert("로그인에 실패하였습니다. (" + packet.ErrorCode + ")", 0);
        }
    }

    public void DrawMyInfo()
    {
        m_label_Nick.text = GameData.Instance.g_strNick;
        // The format {0:n0} groups thousands and drops decimals; for example, 1234567 shows as
        // 1,234,567 under an English culture.
        m_label_Money.text = string.Format("{0:n0}", GameData.Instance.g_lMoney);
        // Sprite names are built from the numbers: level 3 gives LV_3, and character 2 gives
        // char_2.
        m_sprite_Level.spriteName = "LV_" + GameData.Instance.g_iLV;
        m_sprite_Char.spriteName = "char_" + GameData.Instance.g_iChar;
    }

    /// <summary>
    /// Copies the profile fields but leaves g_bNick and g_strID unchanged.
    /// </summary>
    void SetMyInfo(playerinfo a_Info)
    {
        GameData.Instance.g_iMyIDX = a_Info.UserIdx;
        GameData.Instance.g_strNick = a_Info.Nick;
        GameData.Instance.g_lMoney = a_Info.Money;
        GameData.Instance.g_iLV = a_Info.Level;
        GameData.Instance.g_iIsItem = a_Info.Item;
        GameData.Instance.g_iChar = a_Info.Image;
        GameData.Instance.g_lTodayMoney = a_Info.TodayMoney;
    }

    public void RecvChgNick(GCHandle a_gch)
    {
        sc_nick_change packet = (sc_nick_change)Marshal.PtrToStructure(a_gch.AddrOfPinnedObject(), typeof(sc_nick_change));

        if (packet.ErrorCode == 0)
        {
            GameData.Instance.g_strNick = packet.Nick;
            GameData.Instance.g_bNick = true;
            Popup.Instance.m_obj_ChgNick.SetActive(false);
            DrawMyInfo();
        }
        else
        {
            DrawAlert("이미 사용중인 별명입니다.", 0);
        }
    }

    public void RecvChgChar(GCHandle a_gch)
    {
        sc_avatar_change packet = (sc_avatar_change)Marshal.PtrToStructure(a_gch.AddrOfPinnedObject(), typeof(sc_avatar_change));

        // No error code is read here, so the avatar is always applied and the picker closed.
        GameData.Instance.g_iChar = packet.Avatar;
        Popup.Instance.m_obj_SelChar.SetActive(false);
        DrawMyInfo();
    }

    public void RecvPlayerInfo(GCHandle a_gch)
    {
        sc_player_info packet = (sc_player_info)Marshal.PtrToStructure(a_gch.AddrOfPinnedObject(), typeof(sc_player_info));

        SetMyInfo(packet.Info);
        DrawMyInfo();
    }

    public void RecvNotice(GCHandle a_gch)
    {
        sc_notice packet = (sc_notice)Marshal.PtrToStructure(a_gch.AddrOfPinnedObject(), typeof(sc_notice));

        m_label_Notice1.text = packet.Notice1;
        m_label_Notice2.text = packet.Notice2;
    }

    public void SendRoomInto(int a_iRoom)
    {
        cs_room_into packet = new cs_room_into();
        packet.ph.nSize = Marshal.SizeOf(typeof(cs_room_into));
        packet.ph.nType = NO_CS_ROOM_INTO;
        packet.RoomNo = a_iRoom;
        packet.Max_RoomUser = MAX_ROOMUSER;
        MyNetWork.Instance.SendPacket(MyNetWork.Instance.StructureToByte(packet), packet.ph.nSize, null);
    }

    public void RecvRoomInto(GCHandle a_gch)
    {
        sc_room_into packet = (sc_room_into)Marshal.PtrToStructure(a_gch.AddrOfPinnedObject(), typeof(sc_room_into));

        IntoRoom(packet.ErrorCode, packet.RoomNo, packet.Info);
    }

    public void RecvRoomMake(GCHandle a_gch)
    {
        sc_room_make packet = (sc_room_make)Marshal.PtrToStructure(a_gch.AddrOfPinnedObject(), typeof(sc_room_make));

        IntoRoom(packet.ErrorCode, packet.RoomNo, packet.Info);
    }

    /// <summary>
    /// Shared by the join and create replies. Code 0 sets m_bInitGame, passes the room number and
    /// minimum money to Game and switches screens. Codes -1 and -2 have their own messages, and any
    /// other code appears in a generic alert.
    /// </summary>
    void IntoRoom(int a_iErrorCode, int a_iRoomNo, roominfo a_Info)
    {
        switch (a_iErrorCode)
        {
            case 0:
                m_bInitGame = true;
                Game.Instance.m_iRoomNo = a_iRoomNo;
                Game.Instance.m_lMinMoney = a_Info.Min_Money;
                m_obj_Lobby.SetActive(false);
                Game.Instance.m_obj_Game.SetActive(true);
                break;
            case -1:
                DrawAlert("보유머니가 부족하여 입장할 수 없습니다.", 0);
                break;
            case -2:
                DrawAlert("방이 가득 찼습니다.", 0);
                break;
            default:
                DrawAlert("방에 입장할 수 없습니다. (" + a_iErrorCode + ")", 0);
                break;
        }
    }

    /// <summary>
    /// The packet's content is not read; this reply only returns to the lobby and redraws the
    /// player info.
    /// </summary>
    public void RecvReConn(GCHandle a_gch)
    {
        Game.Instance.m_obj_Game.SetActive(false);
        m_obj_Lobby.SetActive(true);
        DrawMyInfo();
    }

    public void RecvBuyItem(GCHandle a_gch)
    {
        sc_item_buy packet = (sc_item_buy)Marshal.PtrToStructure(a_gch.AddrOfPinnedObject(), typeof(sc_item_buy));

        if (packet.ErrorCode == 0)
        {
            // A purchase updates only money, level and the item flag; the rest of the profile is
            // kept.
            GameData.Instance.g_lMoney = packet.Player.Money;
            GameData.Instance.g_iLV = packet.Player.Level;
            GameData.Instance.g_iIsItem = packet.Player.Item;
            DrawMyInfo();
        }
        else
        {
            DrawAlert("아이템 구매에 실패하였습니다. (" + packet.ErrorCode + ")", 0);
        }
    }

    public void RecvFreeReCharge(GCHandle a_gch)
    {
        sc_free_money packet = (sc_free_money)Marshal.PtrToStructure(a_gch.AddrOfPinnedObject(), typeof(sc_free_money));

        if (packet.ErrorCode == 0)
        {
            GameData.Instance.g_lMoney = packet.Player.Money;
            DrawMyInfo();
            DrawAlert("무료충전 되었습니다.", 0);
        }
        else
        {
            DrawAlert("무료충전을 받을 수 없습니다. (" + packet.ErrorCode + ")", 0);
        }
    }

    /// <summary>
    /// a_iExit passes unchanged to the popup; every call in this class passes 0.
    /// </summary>
    public void DrawAlert(string a_strContent, int a_iExit)
    {
        Popup.Instance.DrawPopup(Popup.POPUP.ALERT, a_strContent, a_iExit);
    }
}
