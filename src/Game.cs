/*
 * Drives the client's card table screen from server packets. Each public Recv method copies one
 * packet structure out of a pinned buffer and redraws labels, sprites and markers, and the Send
 * methods build a header-sized packet and pass it to MyNetWork. Place maps server seats to screen
 * places by rotating them so the local player always sits at place 0. m_iMySeat and m_iUserIdx
 * hold the state behind that mapping, and every handler shares them. RecvGameInit or
 * RecvGameSpectate stores the seats, and the round handlers after them rely on that seat table to
 * find players by user index.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class Game : Packet
{
    public static Game Instance;

    public bool m_bReadMsg = true;
    /// <summary>
    /// Room number that SendRoomOut sends to the server.
    /// </summary>
    public int m_iRoomNo;
    /// <summary>
    /// Table-money floor checked in RecvGameFinish; when my table money ends below it, the regame
    /// popup opens.
    /// </summary>
    public long m_lMinMoney;

    public GameObject m_obj_Game;
    public GameObject m_obj_Waiting;
    public GameObject m_obj_DelCard;
    public GameObject m_obj_ChipBox;
    /// <summary>
    /// Per-place arrays: index 0 is the local player and the rest follow Place's rotation;
    /// ClearTable walks MAX_ROOMUSER entries of each.
    /// </summary>
    public GameObject[] m_obj_Place;
    public GameObject[] m_obj_Turn;
    public GameObject[] m_obj_Leave;
    public GameObject[] m_obj_Win;
    /// <summary>
    /// Indexed by bet constant (bDIE to bHALF), not by place; m_label_BetMoney uses the same
    /// indexing.
    /// </summary>
    public GameObject[] m_obj_BetBtn;

    public UILabel[] m_label_Nick;
    public UILabel[] m_label_Money;
    public UILabel[] m_label_Bet;
    public UILabel[] m_label_Jokbo;
    public UILabel[] m_label_BetMoney;
    public UILabel m_label_Total;

    public UISprite[] m_sprite_Card1;
    public UISprite[] m_sprite_Card2;
    public UISprite m_sprite_Card3;
    public UISprite[] m_sprite_Emoticon;

    /// <summary>
    /// Indexed by the bet selection in RecvBettingResult; a selection outside its length plays no
    /// sound.
    /// </summary>
    public AudioClip[] m_clip_Bet;

    /// <summary>
    /// Server seat of the local player; Place subtracts it so this seat lands on place 0.
    /// </summary>
    int m_iMySeat;
    /// <summary>
    /// User index held at each server seat; 0 or below marks an empty seat, which the round loops
    /// skip.
    /// </summary>
    int[] m_iUserIdx = new int[MAX_ROOMUSER];

    // 족보 이름 : LV_ 값 순서
    static readonly string[] s_strJokbo =
    {
        "", "구사", "멍텅구리구사", "암행어사", "땡잡이", "망통", "한끗", "두끗", "세끗", "네끗", "다섯끗", "여섯끗", "일곱끗", "여덟끗", "갑오",
        "세륙", "장사", "장삥", "구삥", "독사", "알리", "삥땡", "이땡", "삼땡", "사땡", "오땡", "육땡", "칠땡", "팔땡", "구땡",
        "땡잡이", "장땡", "일팔광땡", "일삼광땡", "암행어사", "삼팔광땡",
    };

    // 배팅 이름 : bDIE ~ bHALF
    static readonly string[] s_strBet = { "다이", "체크", "콜", "삥", "따당", "하프" };

    /// <summary>
    /// Only the first Game to wake becomes Instance; a later one does not replace it.
    /// </summary>
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    public static string JokboName(int a_iPaiInfo)
    {
        // Any value outside LV_49..LV_38G gives an empty string, so callers can drop unknown hands
        // by testing for empty, as RecvNewPai does.
        return (a_iPaiInfo >= LV_49 && a_iPaiInfo <= LV_38G) ? s_strJokbo[a_iPaiInfo] : string.Empty;
    }

    public static string BetName(int a_iBet)
    {
        // Values outside bDIE..bHALF give an empty string, which leaves the bet label blank.
        return (a_iBet >= bDIE && a_iBet <= bHALF) ? s_strBet[a_iBet] : string.Empty;
    }

    // 자리 : 나는 0, 나머지는 서버의 자리 순서
    public int Place(int a_iSeat)
    {
        // Adding MAX_ROOMUSER keeps the dividend non-negative for seats 0 and up, because C#'s %
        // keeps the sign of its left side. If MAX_ROOMUSER were 5 and my seat 3, seat 1 gives (1 -
        // 3 + 5) % 5 = 3 and seat 3 gives 0.
        return (a_iSeat - m_iMySeat + MAX_ROOMUSER) % MAX_ROOMUSER;
    }

    int SeatOf(int a_iUserIdx)
    {
        // Gives -1 when that user index is not seated; RecvGameRoomOut and RecvRoomOut check for
        // this before clearing a seat.
        return System.Array.IndexOf(m_iUserIdx, a_iUserIdx);
    }

    int PlaceOf(int a_iUserIdx)
    {
        return Place(SeatOf(a_iUserIdx));
    }

    static string Money(long a_lMoney)
    {
        // Groups digits with no decimals in the current culture; 1234567 becomes "1,234,567" under
        // an English culture.
        return string.Format("{0:n0}", a_lMoney);
    }

    static string Card(int a_iCard)
    {
        // A card of 0 or below gives a blank sprite name; 7 gives "card_7".
        return a_iCard > 0 ? "card_" + a_iCard : string.Empty;
    }

    void FindMySeat(int[] a_iUserIdx)
    {
        // If my index is missing from the list, IndexOf's -1 is clamped to seat 0 so Place still
        // yields valid places.
        m_iMySeat = System.Math.Max(System.Array.IndexOf(a_iUserIdx, GameData.Instance.g_iMyIDX), 0);
    }

    void SetPlayer(int a_iSeat, int a_iUserIdx, string a_strNick, long a_lTableMoney)
    {
        // Place depends on m_iMySeat, so FindMySeat must run first, as the init and spectate
        // handlers do.
        int iPlace = Place(a_iSeat);
        // The seat table is written by server seat, while the UI below is written by place.
        m_iUserIdx[a_iSeat] = a_iUserIdx;
        m_obj_Place[iPlace].SetActive(a_iUserIdx > 0);
        m_label_Nick[iPlace].text = a_iUserIdx > 0 ? a_strNick : string.Empty;
        m_label_Money[iPlace].text = a_iUserIdx > 0 ? Money(a_lTableMoney) : string.Empty;
        // An index of 0 or below empties the seat and clears its round leftovers and leave marker,
        // but not its Turn or Win marker.
        if (a_iUserIdx <= 0)
        {
            m_label_Bet[iPlace].text = string.Empty;
            m_label_Jokbo[iPlace].text = string.Empty;
            m_sprite_Card1[iPlace].spriteName = string.Empty;
            m_sprite_Card2[iPlace].spriteName = string.Empty;
            m_obj_Leave[iPlace].SetActive(false);
        }
    }

    void SetStatus(int a_iPlace, int a_iStatus, long a_lBetMoney)
    {
        // bDIE2 and bALLIN show a word; any other status shows the amount bet so far.
        m_label_Bet[a_iPlace].text = a_iStatus == bDIE2 ? "다이" : a_iStatus == bALLIN ? "올인" : Money(a_lBetMoney);
    }

    void ShowHand(int a_iSeat, byte[] a_Pai, int a_iPaiInfo)
    {
        int iPlace = Place(a_iSeat);
        // Only the first two bytes are drawn; the third card goes to m_sprite_Card3 separately.
        m_sprite_Card1[iPlace].spriteName = Card(a_Pai[0]);
        m_sprite_Card2[iPlace].spriteName = Card(a_Pai[1]);
        m_label_Jokbo[iPlace].text = JokboName(a_iPaiInfo);
    }

    void HideBetButtons()
    {
        foreach (GameObject obj in m_obj_BetBtn)
        {
            obj.SetActive(false);
        }
    }

    void ClearTable()
    {
        // Resets round visuals at every place but keeps names, money and m_iUserIdx, so seated
        // players stay shown between rounds.
        for (int i = 0; i < MAX_ROOMUSER; ++i)
        {
            m_label_Bet[i].text = string.Empty;
            m_label_Jokbo[i].text = string.Empty;
            m_sprite_Card1[i].spriteName = string.Empty;
            m_sprite_Card2[i].spriteName = string.Empty;
            m_obj_Turn[i].SetActive(false);
            m_obj_Win[i].SetActive(false);
        }
        m_sprite_Card3.spriteName = string.Empty;
        m_label_Total.text = string.Empty;
        m_obj_DelCard.SetActive(false);
        HideBetButtons();
        // Removes the chip objects that RecvBettingResult spawned.
        NGUITools.DestroyChildren(m_obj_ChipBox.transform);
    }

    public void RecvGameInit(GCHandle a_gch)
    {
        // The handle must pin a buffer laid out as sc_game_init; PtrToStructure copies it into a
        // managed struct, and every Recv handler reads its packet this way.
        sc_game_init packet = (sc_game_init)Marshal.PtrToStructure(a_gch.AddrOfPinnedObject(), typeof(sc_game_init));

        ClearTable();
        // Finds my seat before any SetPlayer call, so places rotate around the right seat.
        FindMySeat(System.Array.ConvertAll(packet.Gamer, g => g.UserIdx));
        for (int i = 0; i < MAX_ROOMUSER; ++i)
        {
            SetPlayer(i, packet.Gamer[i].UserIdx, packet.Gamer[i].Nick, packet.TableMoney[i]);
        }
        m_obj_Waiting.SetActive(true);
    }

    public void RecvGameSpectate(GCHandle a_gch)
    {
        sc_game_spectate packet = (sc_game_spectate)Marshal.PtrToStructure(a_gch.AddrOfPinnedObject(), typeof(sc_game_spectate));

        ClearTable();
        FindMySeat(System.Array.ConvertAll(packet.Gamer, g => g.UserIdx));
        for (int i = 0; i < MAX_ROOMUSER; ++i)
        {
            SetPlayer(i, packet.Gamer[i].UserIdx, packet.Gamer[i].Nick, packet.Gamer[i].TableMoney);
            if (packet.Gamer[i].UserIdx > 0)
            {
                SetStatus(Place(i), packet.GameUserStatus[i], packet.UserBetingMoney[i]);
                // Other players show their open card face up and their second card face down; my
                // own place is drawn over after the loop.
                m_sprite_Card1[Place(i)].spriteName = Card(packet.OpenPai[i]);
                m_sprite_Card2[Place(i)].spriteName = "card_back";
            }
        }
        // m_iMySeat always maps to place 0, so my real cards replace the backs just set there.
        ShowHand(m_iMySeat, packet.MyPai, 0);
        m_sprite_Card3.spriteName = Card(packet.MyPai[2]);
        m_label_Total.text = Money(packet.TotalMoney);
    }

    public void RecvUserInfo(GCHandle a_gch)
    {
        sc_game_userinfo packet = (sc_game_userinfo)Marshal.PtrToStructure(a_gch.AddrOfPinnedObject(), typeof(sc_game_userinfo));

        // IntoOut 1 seats the user; any other value empties that seat.
        if (packet.IntoOut == 1)
        {
            SetPlayer(packet.Index, packet.UserIdx, packet.Info.Nick, packet.Info.TableMoney);
        }
        else
        {
            SetPlayer(packet.Index, 0, string.Empty, 0);
        }
    }

    public void RecvGameRoomOut(GCHandle a_gch)
    {
        sc_game_roomout packet = (sc_game_roomout)Marshal.PtrToStructure(a_gch.AddrOfPinnedObject(), typeof(sc_game_roomout));

        // Skips users who are not seated, for whom SeatOf gives -1.
        if (SeatOf(packet.UserIdx) >= 0)
        {
            SetPlayer(SeatOf(packet.UserIdx), 0, string.Empty, 0);
        }
    }

    public void RecvRoomOut(GCHandle a_gch)
    {
        sc_room_out packet = (sc_room_out)Marshal.PtrToStructure(a_gch.AddrOfPinnedObject(), typeof(sc_room_out));

        if (packet.UserIdx == GameData.Instance.g_iMyIDX)
        {
            // Only a zero ErrorCode on my own leave returns to the lobby; a non-zero code leaves
            // the table as it is.
            if (packet.ErrorCode == 0)
            {
                ClearTable();
                // Empties every seat so no player from this room stays drawn.
                for (int i = 0; i < MAX_ROOMUSER; ++i)
                {
                    SetPlayer(i, 0, string.Empty, 0);
                }
                m_obj_Waiting.SetActive(false);
                m_obj_Game.SetActive(false);
                Lobby.Instance.m_obj_Lobby.SetActive(true);
                Lobby.Instance.DrawMyInfo();
            }
        }
        else if (SeatOf(packet.UserIdx) >= 0)
        {
            SetPlayer(SeatOf(packet.UserIdx), 0, string.Empty, 0);
        }
    }

    public void RecvResvRoomOut(GCHandle a_gch)
    {
        sc_room_preleave packet = (sc_room_preleave)Marshal.PtrToStructure(a_gch.AddrOfPinnedObject(), typeof(sc_room_preleave));

        // Leave 1 shows the reserved-leave marker at that player's place; any other value hides
        // it.
        m_obj_Leave[PlaceOf(packet.Useridx)].SetActive(packet.Leave == 1);
    }

    public void RecvEmoticon(GCHandle a_gch)
    {
        sc_room_emoticon packet = (sc_room_emoticon)Marshal.PtrToStructure(a_gch.AddrOfPinnedObject(), typeof(sc_room_emoticon));

        // The sprite name is "emo_" plus the number sent, so 3 gives "emo_3".
        m_sprite_Emoticon[PlaceOf(packet.UserIdx)].spriteName = "emo_" + packet.Emoticon;
    }

    public void RecvGameStartGame(GCHandle a_gch)
    {
        // The packet is not read; only the table is reset for the new round.
        ClearTable();
    }

    public void RecvGameStartPai(GCHandle a_gch)
    {
        sc_game_startpai packet = (sc_game_startpai)Marshal.PtrToStructure(a_gch.AddrOfPinnedObject(), typeof(sc_game_startpai));

        for (int i = 0; i < MAX_ROOMUSER; ++i)
        {
            // Only occupied seats get card backs and refreshed money and status.
            if (m_iUserIdx[i] > 0)
            {
                m_sprite_Card1[Place(i)].spriteName = "card_back";
                m_sprite_Card2[Place(i)].spriteName = "card_back";
                m_label_Money[Place(i)].text = Money(packet.TableMoney[i]);
                SetStatus(Place(i), packet.GameUserStatus[i], packet.UserBetingMoney[i]);
            }
        }
        // Runs after the loop so my real cards replace the backs at place 0.
        ShowHand(m_iMySeat, packet.Card, packet.PaiInfo);
        m_label_Total.text = Money(packet.TotalMoney);
    }

    public void RecvTurnUser(GCHandle a_gch)
    {
        sc_game_turnuser packet = (sc_game_turnuser)Marshal.PtrToStructure(a_gch.AddrOfPinnedObject(), typeof(sc_game_turnuser));

        for (int i = 0; i < MAX_ROOMUSER; ++i)
        {
            // Exactly one place lights up: the one PlaceOf gives for the player to act.
            m_obj_Turn[i].SetActive(i == PlaceOf(packet.UserIdx));
        }
    }

    public void RecvBetting(GCHandle a_gch)
    {
        sc_game_beting packet = (sc_game_beting)Marshal.PtrToStructure(a_gch.AddrOfPinnedObject(), typeof(sc_game_beting));

        // Loops over bet constants, so BetingInfo, BetingMoney and both button arrays need indices
        // bDIE to bHALF. A flag of 1 shows the button with its price; any other value hides the
        // button and blanks the price.
        for (int i = bDIE; i <= bHALF; ++i)
        {
            m_obj_BetBtn[i].SetActive(packet.BetingInfo[i] == 1);
            m_label_BetMoney[i].text = packet.BetingInfo[i] == 1 ? Money(packet.BetingMoney[i]) : string.Empty;
        }
    }

    public void RecvBettingResult(GCHandle a_gch)
    {
        sc_game_beting_result packet = (sc_game_beting_result)Marshal.PtrToStructure(a_gch.AddrOfPinnedObject(), typeof(sc_game_beting_result));

        int iPlace = PlaceOf(packet.UserIdx);
        m_label_Bet[iPlace].text = BetName(packet.BetingSelect);
        m_label_Money[iPlace].text = Money(packet.TableMoney);
        m_label_Total.text = Money(packet.TotalMoney);
        // Any bet result closes the bet buttons.
        HideBetButtons();

        // Loads the chip prefab and parents it under the chip box, where ClearTable later destroys
        // it. The chip gets the bettor's place and the bet kind.
        GameObject obj = NGUITools.AddChild(m_obj_ChipBox, Resources.Load("Prefabs/Chips") as GameObject);
        Chips chips = obj.GetComponent<Chips>();
        chips.m_iPos = iPlace;
        chips.m_iChips = packet.BetingSelect;

        // Sound plays only when the effect setting is 1 and the selection indexes a clip.
        if (GameData.Instance.g_iEFFSnd == 1 && packet.BetingSelect >= 0 && packet.BetingSelect < m_clip_Bet.Length)
        {
            AudioManager.instance.PlayOneShot(m_clip_Bet[packet.BetingSelect]);
        }
    }

    public void RecvNewPai(GCHandle a_gch)
    {
        sc_game_newpai packet = (sc_game_newpai)Marshal.PtrToStructure(a_gch.AddrOfPinnedObject(), typeof(sc_game_newpai));

        m_sprite_Card3.spriteName = Card(packet.NewPai);
        string strJokbo = string.Empty;
        // Joins every recognised hand name with ", " and skips empty ones; names A then B give "A,
        // B".
        foreach (paijokbo jokbo in packet.Jokbo)
        {
            if (JokboName(jokbo.PaiInfo) != string.Empty)
            {
                strJokbo += (strJokbo == string.Empty ? "" : ", ") + JokboName(jokbo.PaiInfo);
            }
        }
        // Place 0 is always the local player.
        m_label_Jokbo[0].text = strJokbo;
    }

    public void RecvDelCard(GCHandle a_gch)
    {
        m_obj_DelCard.SetActive(true);
    }

    public void RecvDelCardResult(GCHandle a_gch)
    {
        sc_game_delpai_result packet = (sc_game_delpai_result)Marshal.PtrToStructure(a_gch.AddrOfPinnedObject(), typeof(sc_game_delpai_result));

        m_obj_DelCard.SetActive(false);
        // Hides the discard choice and shows the hand value the server returns after the discard.
        m_label_Jokbo[0].text = JokboName(packet.PaiInfo);
    }

    public void ReStartGame(GCHandle a_gch)
    {
        sc_game_restart packet = (sc_game_restart)Marshal.PtrToStructure(a_gch.AddrOfPinnedObject(), typeof(sc_game_restart));

        for (int i = 0; i < MAX_ROOMUSER; ++i)
        {
            // Reveals the cards and hand name of every occupied seat.
            if (m_iUserIdx[i] > 0)
            {
                ShowHand(i, packet.Pai[i].ArrayPai, packet.PaiInfo[i]);
            }
        }
    }

    public void RecvGameFinish(GCHandle a_gch)
    {
        sc_game_finish packet = (sc_game_finish)Marshal.PtrToStructure(a_gch.AddrOfPinnedObject(), typeof(sc_game_finish));

        HideBetButtons();
        for (int i = 0; i < MAX_ROOMUSER; ++i)
        {
            if (m_iUserIdx[i] > 0)
            {
                ShowHand(i, packet.Pai[i].ArrayPai, packet.PaiInfo[i]);
                m_label_Money[Place(i)].text = Money(packet.TableMoney[i]);
                // Only positive winnings show, with a leading "+"; otherwise the bet label is
                // blanked.
                m_label_Bet[Place(i)].text = packet.WinMoney[i] > 0 ? "+" + Money(packet.WinMoney[i]) : string.Empty;
                m_obj_Turn[Place(i)].SetActive(false);
                // The win marker goes on the place whose user index equals WinIdx.
                m_obj_Win[Place(i)].SetActive(m_iUserIdx[i] == packet.WinIdx);
            }
        }

        // Both arrays are read at my server seat, not at place 0.
        GameData.Instance.g_lMoney = packet.UserGameMoney[m_iMySeat];
        if (packet.TableMoney[m_iMySeat] < m_lMinMoney)
        {
            Popup.Instance.DrawPopup(Popup.POPUP.REGAME, string.Empty, 0);
        }
    }

    public void RecvReGameInfo(GCHandle a_gch)
    {
        sc_game_tablemoney_charge packet = (sc_game_tablemoney_charge)Marshal.PtrToStructure(a_gch.AddrOfPinnedObject(), typeof(sc_game_tablemoney_charge));

        // Refreshes any player's money label; only my own charge also updates GameData's money.
        m_label_Money[PlaceOf(packet.UserIdx)].text = Money(packet.TableMoney);
        if (packet.UserIdx == GameData.Instance.g_iMyIDX)
        {
            GameData.Instance.g_lMoney = packet.Money;
        }
    }

    public void SendTableMoneyCharge()
    {
        cs_game_tablemoney_charge packet = new cs_game_tablemoney_charge();
        // The header carries the struct's marshalled size and the packet type; SendGameFinish and
        // SendRoomOut build theirs the same way.
        packet.ph.nSize = Marshal.SizeOf(typeof(cs_game_tablemoney_charge));
        packet.ph.nType = NO_CS_GAME_TABLEMONEY_CHARGE;
        MyNetWork.Instance.SendPacket(MyNetWork.Instance.StructureToByte(packet), packet.ph.nSize, null);
    }

    public void SendGameFinish()
    {
        cs_game_finish packet = new cs_game_finish();
        packet.ph.nSize = Marshal.SizeOf(typeof(cs_game_finish));
        packet.ph.nType = NO_CS_GAME_FINISH;
        packet.UserIdx = GameData.Instance.g_iMyIDX;
        MyNetWork.Instance.SendPacket(MyNetWork.Instance.StructureToByte(packet), packet.ph.nSize, null);
    }

    public void SendRoomOut()
    {
        cs_room_out packet = new cs_room_out();
        packet.ph.nSize = Marshal.SizeOf(typeof(cs_room_out));
        packet.ph.nType = NO_CS_ROOM_OUT;
        // Leaves the room stored in m_iRoomNo.
        packet.RoomNo = m_iRoomNo;
        MyNetWork.Instance.SendPacket(MyNetWork.Instance.StructureToByte(packet), packet.ph.nSize, null);
    }
}
