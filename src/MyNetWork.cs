/*
 * Owns the TCP connection to the game server and turns its byte stream into calls on Lobby, Game
 * and Popup. On each FixedUpdate while connected, it reads available bytes into ReadBuffer, lets
 * Parsing take at most one packet off its front, and lets Parsing2 take at most one packet off
 * ReadBuffer2. It then sends a ping every four seconds and advances a long-play warning timer.
 * Parsing dispatches lobby, room and popup packets at once, drops the types on its fixed list, and
 * copies every other packet into ReadBuffer2, where it waits until Game.Instance.m_bReadMsg allows
 * reading. Handlers receive a pinned handle to the whole buffer and read their packet from offset
 * zero.
 */
using UnityEngine;
using System;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using Boomlagoon.JSON;

/// <summary>
/// Derives from Packet, which supplies the packet structs, the NO_ type constants and the port used
/// here.
/// </summary>
public class MyNetWork : Packet {

    public static MyNetWork Instance;
    public TcpClient g_ClientSocket;
    public NetworkStream g_NetWorkStream;

    /// <summary>
    /// Raw bytes received from the socket, always starting at a packet header; m_iReadBuffer counts
    /// the valid bytes at the front.
    /// </summary>
    byte[] ReadBuffer;
    int m_iReadBuffer;

    /// <summary>
    /// Second queue holding packets moved out of ReadBuffer, consumed only by Parsing2;
    /// m_iReadBuffer2 is its valid length.
    /// </summary>
    byte[] ReadBuffer2;
    int m_iReadBuffer2;

    /// <summary>
    /// Gates all per-step network work in FixedUpdate; ConnectToServer sets it and InitNetWork
    /// clears it.
    /// </summary>
    public bool m_bConnect = false;
    float m_fPingTimer = 0.0f;

    /// <summary>
    /// The first timer counts connected time up to 10800 seconds, which is three hours; the second
    /// times how long the warning stays visible.
    /// </summary>
    float m_fWarningTimer;
    float m_fWarningTimer2;

    public GameObject m_obj_Warning;
    /// <summary>
    /// State of the warning cycle: 0 counts toward the warning and 1 shows it for five seconds.
    /// Awake sets 10, which neither branch of Warning reacts to, so the cycle starts only once
    /// other code sets it to 0.
    /// </summary>
    public int m_iSecondTimer = 10;

    private void Awake()
    {
        IgaworksUnityAOS.IgaworksUnityPluginAOS.InitPlugin();

        if (Instance == null)
        {
            Instance = this;
        }
        
        // A sleep timeout of -1 keeps the screen from dimming during play.
        Application.targetFrameRate = 60;
        Screen.sleepTimeout = -1;

        // Starts with no socket and empty buffers; the connection itself is opened later through
        // ConnectToServer.
        InitNetWork();

        GameData.Instance.g_iViewState = 2;

        m_fWarningTimer2 = 0.0f;
        m_fWarningTimer = 0.0f;
        m_fPingTimer = 0.0f;
        m_iSecondTimer = 10;

        m_obj_Warning.SetActive(false);
    }

    public void FixedUpdate()
    {
        // Order matters: new bytes are appended before parsing, and Parsing must run before
        // Parsing2 because it is what fills ReadBuffer2. Each parse call removes at most one
        // packet per buffer, so a burst of packets drains over several fixed steps.
        if (m_bConnect)
        {
            RecvBuffer();
            Parsing();
            Parsing2();
            SendPing();

			Warning ();
        }
    }

    public void ChkNetWork2()
    {
        StartCoroutine("ErrorNetWork");
    }

    /// <summary>
    /// Asks the web server whether this user index still counts as connected. Any ErrorCode other
    /// than 1 shows the reconnect popup, while a failed web request shows nothing.
    /// </summary>
    private System.Collections.IEnumerator ErrorNetWork()
    {
        string urlStr = GameData.Instance.g_strWebURL + "userconn.php?IDX=" + GameData.Instance.g_iMyIDX;
        WWW www = new WWW(urlStr);
        yield return www;

        if (String.IsNullOrEmpty(www.error))
        {
            JSONObject obj = JSONObject.Parse(www.text);
            string ErrorCode = obj.GetString("ErrorCode");

            if (ErrorCode != "1")
            {
                DrawReconnect("서버와의 통신이 종료되었습니다. 네트워크를 확인 후에 다시 접속하여주십시요.");
            }
        }
    }

    /// <summary>
    /// Checks only device reachability, not the game server. When the device is offline it also
    /// shows an alert with exit code 1, so callers need not report the failure themselves.
    /// </summary>
    public bool ChkNetWork()
    {
        bool bRet = true;
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            bRet = false;
            Popup.Instance.DrawPopup(Popup.POPUP.ALERT, "네트워크가 불안정합니다. \n다시 확인하시고 시도해주십시요.", 1);
        }
        return bRet;
    }

    /// <summary>
    /// Closes and forgets any socket and stream and resets both buffers, which discards any partly
    /// received packet. ConnectToServer opens a new socket only when g_ClientSocket is null, so
    /// this must run before reconnecting.
    /// </summary>
    public void InitNetWork()
    {
        m_bConnect = false;

        if (g_ClientSocket != null)
        {
            g_ClientSocket.Close();
        }

        if (g_NetWorkStream != null)
        {
            g_NetWorkStream.Close();
        }

        g_ClientSocket = null;
        g_NetWorkStream = null;

        InitBuffer();
    }

    public void InitBuffer()
    {
        // Each buffer is 20480 bytes; the parsing code treats 20000 or more pending bytes as a
        // broken connection.
        ReadBuffer      = new byte[20480];
        m_iReadBuffer   = 0;

        ReadBuffer2     = new byte[20480];
        m_iReadBuffer2  = 0;
    }

	public void Warning() {
		if(m_iSecondTimer == 0) {
			m_fWarningTimer += Time.deltaTime;

			if (m_fWarningTimer >= 10800) {
				m_fWarningTimer = 0.0f;

				m_iSecondTimer = 1;
                m_obj_Warning.SetActive(true);
            }
        }

		if(m_iSecondTimer == 1) {
			m_fWarningTimer2 += Time.deltaTime;

			if (m_fWarningTimer2 >= 5.0f) {
				// Both timers are reset, so the next three-hour count starts from zero after the
				// five-second display.
				m_fWarningTimer = 0.0f;
				m_fWarningTimer2 = 0.0f;

				m_iSecondTimer = 0;
                m_obj_Warning.SetActive(false);
            }
        }
    }

    public void SendPing()
    {
        // Inside FixedUpdate, Time.deltaTime is the fixed step, so a ping goes out roughly every
        // four seconds of game time while connected.
        m_fPingTimer += Time.deltaTime;

        if (m_fPingTimer >= 4.0f)
        {
            m_fPingTimer = 0.0f;

            cs_ping packet = new cs_ping();
            // The header size is the marshalled size of the whole struct, the same nSize field
            // that Parsing uses to split incoming packets.
            packet.ph.nSize = Marshal.SizeOf(typeof(cs_ping));
            packet.ph.nType = NO_CS_PING;

            byte[] sendByte = StructureToByte(packet);
            SendPacket(sendByte, packet.ph.nSize);
        }
    }

    /// <summary>
    /// Copies a struct's marshalled layout into a byte array through a temporary unmanaged block,
    /// which is freed before returning. Field order and packing follow the struct's declaration.
    /// </summary>
    public byte[] StructureToByte(object obj)
    {
        int datasize        = Marshal.SizeOf(obj);
        IntPtr buff         = Marshal.AllocHGlobal(datasize);
        Marshal.StructureToPtr(obj, buff, false);
        byte[] byteArr      = new byte[datasize];
        Marshal.Copy(buff, byteArr, 0, datasize);
        Marshal.FreeHGlobal(buff);

        return byteArr;
    }

    /// <summary>
    /// Writes only the first nSize bytes, and struType is not used. NetworkStream.Write is
    /// synchronous and blocks until the stream accepts the data.
    /// </summary>
    public void SendPacket(byte[] data, int nSize, Type struType = null)
    {
        if (g_NetWorkStream != null)
        {
            g_NetWorkStream.Write(data, 0, nSize);
        }
        else
        {
            DrawReconnect("fsfsdfsdfsd");
        }
    }

    /// <summary>
    /// Returns true at once if a socket object already exists. Otherwise it makes a blocking
    /// Connect to the IP and port held in GameData and takes the stream on success.
    /// </summary>
    public bool ConnectToServer()
    {
        m_bConnect = false;

        if (g_ClientSocket == null)
        {
            g_ClientSocket = new TcpClient();

            try
            {
                g_ClientSocket.Connect(GameData.Instance.g_strServerIP, GameData.Instance.g_iServerPort);

                if (g_ClientSocket != null)
                {
                    g_NetWorkStream = g_ClientSocket.GetStream();
                    m_bConnect = true;
                }
            }
            catch
            {
                m_bConnect = false;
                string msg = "서버와의 접속이 종료되었습니다. 네트워크를 상태를 확인 후에 다시 접속해 주십시요.";
                DrawAlert(msg, 1);
            }
        }
        else
        {
            m_bConnect = true;
        }

        return m_bConnect;
    }
    
    /// <summary>
    /// Appends whatever the stream has ready to the end of ReadBuffer. Each read is capped at the
    /// free space left in ReadBuffer, even though the temporary buffer is always full size.
    /// Example: with 500 bytes already pending, at most 19980 more are read.
    /// </summary>
    public void RecvBuffer()
    {
        if (g_ClientSocket.Connected)
        {
            if (g_NetWorkStream.CanRead)
            {
                if (g_NetWorkStream.DataAvailable)
                {
                    byte[] TempReadBuffer = new byte[20480];
                    int iBuffSize = g_NetWorkStream.Read(TempReadBuffer, 0, ReadBuffer.Length - m_iReadBuffer);

                    if (m_iReadBuffer >= 20000)
                    {
                        DrawReconnect("서버와의 통신이 종료되었습니다. 네트워크를 확인 후에 다시 접속하여주십시요.");
                    }

                    Array.Copy(TempReadBuffer, 0, ReadBuffer, m_iReadBuffer, iBuffSize);
                    m_iReadBuffer += iBuffSize;
                }
            }
            else
            {
                DrawReconnect("서버와의 통신이 종료되었습니다. 네트워크를 확인 후에 다시 접속하여주십시요.");
            }
        }
        else
        {
            DrawReconnect("서버와의 통신이 종료되었습니다. 네트워크를 확인 후에 다시 접속하여주십시요.");
        }
    }

    /// <summary>
    /// Reads the header from the front of ReadBuffer through the sc_ping layout, using only its ph
    /// fields. It acts only once all nSize bytes of that packet have arrived; otherwise it waits
    /// for more bytes on a later step.
    /// </summary>
    public void Parsing()
    {
        if (m_iReadBuffer > 0)
        {
            if (m_iReadBuffer >= 20000)
            {
                DrawReconnect("서버와의 통신이 종료되었습니다. 네트워크를 확인 후에 다시 접속하여주십시요.");
            }

            // Pinned so handlers can read the packet through the buffer's address; the handle is
            // freed at the end whether or not a packet was handled.
            GCHandle gch = GCHandle.Alloc(ReadBuffer, GCHandleType.Pinned);
            sc_ping packet = (sc_ping)Marshal.PtrToStructure(gch.AddrOfPinnedObject(), typeof(sc_ping));
            
            if (m_iReadBuffer >= packet.ph.nSize)
            {
                if (packet.ph.nSize != 0)
                {
                    Debug.Log("11111111111> " + packet.ph.nType);

                    // Lobby, room and popup packets are dispatched here right away; a type with no
                    // case is not handled at this point.
                    switch (packet.ph.nType)
                    {
                        case NO_SC_PING:
                            break;
                        case NO_SC_NOTICE:
                            Lobby.Instance.RecvNotice(gch);
                            break;
                        case NO_SC_LOGIN:
                            Lobby.Instance.RecvLogIn(gch);
                            break;
                        case NO_SC_NICK_CHANGE:
                            Lobby.Instance.RecvChgNick(gch);
                            break;
                        case NO_SC_PLAYER_INFO:
                            Lobby.Instance.RecvPlayerInfo(gch);
                            break;
                        case NO_SC_ROOM_INTO:
                            Lobby.Instance.RecvRoomInto(gch);
                            break;
                        case NO_SC_ROOM_MAKE:
                            Lobby.Instance.RecvRoomMake(gch);
                            break;
                        case NO_SC_AVATAR_CHANGE:
                            Lobby.Instance.RecvChgChar(gch);
                            break;
                        case NO_SC_ROOM_OUT:
                            Game.Instance.RecvRoomOut(gch);
                            break;
                        case NO_SC_ROOM_PRELEAVE:
                            Game.Instance.RecvResvRoomOut(gch);
                            break;
                        case NO_SC_ROOM_EMOTICON:
                            Game.Instance.RecvEmoticon(gch);
                            break;
                        case NO_SC_LOBBY_RECONN:
                            Lobby.Instance.RecvReConn(gch);
                            break;
                        case NO_SC_ITEM_BUY:
                            Lobby.Instance.RecvBuyItem(gch);
                            break;
                        case NO_SC_FREE_MONEY:
                            Lobby.Instance.RecvFreeReCharge(gch);
                            break;
                        case NO_SC_RECEIPT_CHECK:
                            Popup.OnReceiptCheckResult(gch);
                            break;
                        case NO_SC_CASH_LIMIT_CHECK:
                            Popup.Instance.OnCashLimitCheckResult(gch);
                            break;
                        case NO_SC_HIGHROOM_MAKE:
                            Popup.Instance.ShowRoomMessage(gch);
                            break;
                    }

                    // Packets on this list are simply removed. Every other type, including the
                    // receipt, cash-limit and high-room packets dispatched above, is also copied
                    // into ReadBuffer2 for Parsing2. Example: with 30 bytes buffered and nSize 12,
                    // 18 bytes remain and are shifted to offset 0.
                    if (packet.ph.nType == NO_SC_PING || packet.ph.nType == NO_SC_NOTICE
                        || packet.ph.nType == NO_SC_LOGIN || packet.ph.nType == NO_SC_NICK_CHANGE
                        || packet.ph.nType == NO_SC_PLAYER_INFO || packet.ph.nType == NO_SC_ROOM_INTO
                        || packet.ph.nType == NO_SC_ROOM_MAKE || packet.ph.nType == NO_SC_AVATAR_CHANGE
                        || packet.ph.nType == NO_SC_ROOM_OUT || packet.ph.nType == NO_SC_ROOM_PRELEAVE
                        || packet.ph.nType == NO_SC_ROOM_EMOTICON || packet.ph.nType == NO_SC_LOBBY_RECONN
                        || packet.ph.nType == NO_SC_ITEM_BUY || packet.ph.nType == NO_SC_FREE_MONEY)
                    {
                        m_iReadBuffer -= packet.ph.nSize;
                        Array.Copy(ReadBuffer, packet.ph.nSize, ReadBuffer, 0, m_iReadBuffer);
                    }
                    else
                    {
                        Array.Copy(ReadBuffer, 0, ReadBuffer2, m_iReadBuffer2, packet.ph.nSize);
                        m_iReadBuffer2 += packet.ph.nSize;

                        m_iReadBuffer -= packet.ph.nSize;
                        Array.Copy(ReadBuffer, packet.ph.nSize, ReadBuffer, 0, m_iReadBuffer);
                    }
                }
            }

            gch.Free();
        }
    }

    /// <summary>
    /// Takes at most one packet from ReadBuffer2, and only while Game.Instance.m_bReadMsg is true,
    /// so packets queue up while Game is not ready. While Lobby's m_bInitGame is set, only init and
    /// spectate packets are processed, and the first of them clears the flag. After that, every
    /// handled type except spectate hides the waiting indicator before its handler runs.
    /// </summary>
    public void Parsing2()
    {
        if (m_iReadBuffer2 > 0 && Game.Instance.m_bReadMsg)
        {
            if (m_iReadBuffer2 >= 20000)
            {
                string msg = "서버와의 접속이 종료되었습니다. 네트워크를 상태를 확인 후에 다시 접속해 주십시요.";
                DrawAlert(msg, 1);
            }

            GCHandle gch = GCHandle.Alloc(ReadBuffer2, GCHandleType.Pinned);
            sc_ping packet = (sc_ping)Marshal.PtrToStructure(gch.AddrOfPinnedObject(), typeof(sc_ping));

            if (m_iReadBuffer2 >= packet.ph.nSize)
            {
                if (packet.ph.nSize != 0)
                {
                    if (Lobby.Instance.m_bInitGame)
                    {
                        switch (packet.ph.nType)
                        {
                            case NO_SC_GAME_INIT:
                                Game.Instance.RecvGameInit(gch);

                                Lobby.Instance.m_bInitGame = false;
                                break;
                            case NO_SC_GAME_SPECTATE:
                                Game.Instance.RecvGameSpectate(gch);

                                Lobby.Instance.m_bInitGame = false;
                                break;
                        }
                    }
                    else
                    {
                        switch (packet.ph.nType)
                        {
                            case NO_SC_GAME_INIT:
                                Game.Instance.m_obj_Waiting.SetActive(false);
                                Game.Instance.RecvGameInit(gch);
                                break;
                            case NO_SC_GAME_SPECTATE:
                                Game.Instance.RecvGameSpectate(gch);
                                break;
                            case NO_SC_GAME_USERINFO:
                                Game.Instance.m_obj_Waiting.SetActive(false);
                                Game.Instance.RecvUserInfo(gch);
                                break;
                            case NO_SC_GAME_ROOMOUT:
                                Game.Instance.m_obj_Waiting.SetActive(false);
                                Game.Instance.RecvGameRoomOut(gch);
                                break;
                            case NO_SC_GAME_START:
                                Game.Instance.m_obj_Waiting.SetActive(false);
                                Game.Instance.RecvGameStartGame(gch);
                                break;
                            case NO_SC_GAME_STARTPAI:
                                Game.Instance.m_obj_Waiting.SetActive(false);
                                Game.Instance.RecvGameStartPai(gch);
                                break;
                            case NO_SC_GAME_TURNUSER:
                                Game.Instance.m_obj_Waiting.SetActive(false);
                                Game.Instance.RecvTurnUser(gch);
                                break;
                            case NO_SC_GAME_BETING:
                                Game.Instance.m_obj_Waiting.SetActive(false);
                                Game.Instance.RecvBetting(gch);
                                break;
                            case NO_SC_GAME_BETING_RESULT:
                                Game.Instance.m_obj_Waiting.SetActive(false);
                                Game.Instance.RecvBettingResult(gch);
                                break;
                            case NO_SC_GAME_NEWPAI:
                                Game.Instance.m_obj_Waiting.SetActive(false);
                                Game.Instance.RecvNewPai(gch);
                                break;
                            case NO_SC_GAME_RESTART:
                                Game.Instance.m_obj_Waiting.SetActive(false);
                                Game.Instance.ReStartGame(gch);
                                break;
                            case NO_SC_GAME_DELPAI:
                                Game.Instance.m_obj_Waiting.SetActive(false);
                                Game.Instance.RecvDelCard(gch);
                                break;
                            case NO_SC_GAME_DELPAI_RESULT:
                                Game.Instance.m_obj_Waiting.SetActive(false);
                                Game.Instance.RecvDelCardResult(gch);
                                break;
                            case NO_SC_GAME_FINISH:
                                Game.Instance.m_obj_Waiting.SetActive(false);
                                Game.Instance.RecvGameFinish(gch);
                                break;
                            case NO_SC_GAME_TABLEMONEY_CHARGE:
                                Game.Instance.m_obj_Waiting.SetActive(false);
                                Game.Instance.RecvReGameInfo(gch);
                                break;
                        }
                    }

                    // The packet is removed whether or not its type matched a case, so an unknown
                    // type never blocks the queue.
                    m_iReadBuffer2 -= packet.ph.nSize;
                    Array.Copy(ReadBuffer2, packet.ph.nSize, ReadBuffer2, 0, m_iReadBuffer2);
                }
            }

            gch.Free();
        }
    }

    public void DrawAlert(string a_strContent, int a_iExit)
    {
        Popup.Instance.DrawPopup(Popup.POPUP.ALERT, a_strContent, a_iExit);    
    }

    /// <summary>
    /// Reconnect popups always pass exit code 0.
    /// </summary>
    public void DrawReconnect(string a_strContent)
    {
        Popup.Instance.DrawPopup(Popup.POPUP.RECONNECT, a_strContent, 0);
    }
}
