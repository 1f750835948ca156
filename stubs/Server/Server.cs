// Stand-in for the game's two servers: the PHP pages under /AllinSutda/ and the TCP game server,
// in memory and on 127.0.0.1 only. Every answer is computed from what it was sent and what it holds;
// it plays no game, and it verifies no purchase (there is no store to ask).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.Json;
using System.Threading;
using static Packet;

/// <summary>
/// Keeps member records in memory and answers the client on loopback only. Start runs an HTTP
/// listener, whose Web method maps each page name to a JSON dictionary, and a TCP listener that
/// gives each connection a thread running Serve. Serve reads an 8-byte header (packet size first,
/// then type), fills in the rest of the packet and passes it to Handle under s_lock, which also
/// guards s_listMember for the web pages. A login attaches the connection to the member with that
/// ID; on a connection with no member, only ping gets a reply. Read and Bytes copy packets in and
/// out through pinned buffers, and Bytes writes the header from the struct's size.
/// </summary>
public class Member
{
    public int Idx, Level = 1, Item, Avatar = 1, Push = 1, RoomNo;
    public string ID, Nick = "", RegID = "", ItemDate = "";
    public long Money = 10000000, SeasonMoney, TodayMoney, TableMoney, MonthCash;
    public TcpClient Conn;
}

public static class Server
{
    public static readonly List<Member> s_listMember = new List<Member>();
    static readonly object s_lock = new object();
    static readonly string[] s_strProduct = { Popup.Item001, Popup.Item002, Popup.Item003, Popup.Item004 };
    public static string Version = "4.20", Msg = "", Event = "";

    public static void Main(string[] a_args)
    {
        int iWeb = 8080, iPort = 40707;
        for (int i = 0; i + 1 < a_args.Length; i += 2)
        {
            switch (a_args[i])
            {
                case "--web-port": iWeb = int.Parse(a_args[i + 1]); break;
                case "--port": iPort = int.Parse(a_args[i + 1]); break;
                case "--version": Version = a_args[i + 1]; break;
                case "--msg": Msg = a_args[i + 1]; break;
                case "--event": Event = a_args[i + 1]; break;
            }
        }
        Start(iWeb, iPort);
        Console.WriteLine("server stand-in: http://127.0.0.1:" + iWeb + "/AllinSutda/ and tcp 127.0.0.1:" + iPort);
        Thread.Sleep(Timeout.Infinite);
    }

    /// <summary>Starts both servers in the background; a TCP port of 0 takes a free one, which it returns.</summary>
    public static int Start(int a_iWebPort, int a_iPort)
    {
        HttpListener http = new HttpListener();
        http.Prefixes.Add("http://127.0.0.1:" + a_iWebPort + "/AllinSutda/");
        http.Start();
        new Thread(() => { while (true) { HttpListenerContext ctx = http.GetContext(); ThreadPool.QueueUserWorkItem(_ => Web(ctx)); } }) { IsBackground = true }.Start();

        TcpListener tcp = new TcpListener(IPAddress.Loopback, a_iPort);
        tcp.Start();
        new Thread(() => { while (true) { TcpClient c = tcp.AcceptTcpClient(); new Thread(() => Serve(c)) { IsBackground = true }.Start(); } }) { IsBackground = true }.Start();
        return ((IPEndPoint)tcp.LocalEndpoint).Port;
    }

    static Member ByIdx(string a_strIdx) { return s_listMember.FirstOrDefault(m => m.Idx.ToString() == a_strIdx); }

    static string Base64(string a_str)
    {
        try { return Encoding.UTF8.GetString(Convert.FromBase64String(a_str ?? "")); }
        catch (FormatException) { return ""; }
    }

    static void Web(HttpListenerContext a_ctx)
    {
        var q = a_ctx.Request.QueryString;
        string strPage = a_ctx.Request.Url.Segments.Last();
        Console.WriteLine("[web] " + strPage + a_ctx.Request.Url.Query);
        Dictionary<string, object> res = new Dictionary<string, object> { ["ErrorCode"] = "0" };
        lock (s_lock)
        {
            Member m = ByIdx(q["IDX"]);
            switch (strPage)
            {
                case "preinfo.php":
                    res = new Dictionary<string, object> { ["VER"] = Version, ["MSG"] = Msg, ["EVENT"] = Event };
                    break;
                case "check_id.php":
                    m = s_listMember.FirstOrDefault(x => x.ID == Base64(q["ID"]));
                    if (m != null) m.RegID = Base64(q["REGID"]);
                    res["ErrorCode"] = m == null ? "2" : m.Nick == "" ? "1" : "0";
                    break;
                case "join.php":
                    string strID = (q["ID"] ?? "").Trim();
                    if (strID == "" || !strID.Contains('@')) res["ErrorCode"] = "1";
                    else if (s_listMember.Any(x => x.ID == strID)) res["ErrorCode"] = "2";
                    else s_listMember.Add(new Member { Idx = s_listMember.Count + 1, ID = strID });
                    break;
                case "userconn.php":
                    res["ErrorCode"] = m != null && m.Conn != null && m.Conn.Connected ? "1" : "0";
                    break;
                case "item_month_cash.php":
                    res["MONTHCASH"] = (m == null ? 0 : m.MonthCash).ToString();
                    break;
                case "item_date.php":
                    res["ErrorCode"] = m == null ? "1" : "0";
                    res["DATE"] = m == null ? "" : m.ItemDate;
                    break;
                case "push_setting.php":
                    if (m != null) m.Push = int.Parse(q["PUSH"] ?? "1");
                    res["ErrorCode"] = m == null ? "1" : "0";
                    break;
                case "total_ranking.php":
                case "season_ranking.php":
                    bool bTotal = strPage == "total_ranking.php";
                    List<Member> list = s_listMember.OrderByDescending(x => bTotal ? x.Money : x.SeasonMoney).ToList();
                    res = new Dictionary<string, object> { [bTotal ? "TOTAL_COUNT" : "SEASON_COUNT"] = list.Count.ToString() };
                    for (int i = 0; i < list.Count; ++i)
                        res[i.ToString()] = new Dictionary<string, object> { ["LEVEL"] = list[i].Level.ToString(), ["RANK"] = i + 1, ["NICK"] = list[i].Nick, ["MONEY"] = (bTotal ? list[i].Money : list[i].SeasonMoney).ToString() };
                    break;
                default:
                    a_ctx.Response.StatusCode = 404;
                    break;
            }
        }
        byte[] body = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(res));
        a_ctx.Response.ContentType = "application/json; charset=utf-8";
        a_ctx.Response.OutputStream.Write(body, 0, body.Length);
        a_ctx.Response.Close();
    }

    static bool ReadExact(Stream a_s, byte[] a_buf, int a_iFrom)
    {
        for (int n; a_iFrom < a_buf.Length; a_iFrom += n)
            if ((n = a_s.Read(a_buf, a_iFrom, a_buf.Length - a_iFrom)) <= 0) return false;
        return true;
    }

    static void Serve(TcpClient a_c)
    {
        NetworkStream ns = a_c.GetStream();
        Member me = null;
        try
        {
            byte[] head = new byte[8];
            while (ReadExact(ns, head, 0))
            {
                byte[] buf = new byte[Math.Max(BitConverter.ToInt32(head, 0), 8)];
                head.CopyTo(buf, 0);
                if (!ReadExact(ns, buf, 8)) break;
                lock (s_lock) me = Handle(BitConverter.ToInt32(head, 4), buf, me, a_c);
            }
        }
        catch (IOException) { }
        lock (s_lock) if (me != null && me.Conn == a_c) me.Conn = null;
        a_c.Close();
    }

    public static T Read<T>(byte[] a_buf)
    {
        GCHandle gch = GCHandle.Alloc(a_buf, GCHandleType.Pinned);
        try { return (T)Marshal.PtrToStructure(gch.AddrOfPinnedObject(), typeof(T)); }
        finally { gch.Free(); }
    }

    /// <summary>The packet's bytes, its header set to its size and the given type.</summary>
    public static byte[] Bytes<T>(int a_iType, T a_packet)
    {
        object box = a_packet;
        typeof(T).GetField("ph").SetValue(box, new packet_header { nSize = Marshal.SizeOf(typeof(T)), nType = a_iType });
        byte[] buf = new byte[Marshal.SizeOf(typeof(T))];
        GCHandle gch = GCHandle.Alloc(buf, GCHandleType.Pinned);
        Marshal.StructureToPtr(box, gch.AddrOfPinnedObject(), false);
        gch.Free();
        return buf;
    }

    static playerinfo Info(Member m)
    {
        return new playerinfo { RoomNo = m.RoomNo, UserIdx = m.Idx, UserID = m.ID, Nick = m.Nick, Image = m.Avatar, Level = m.Level, Item = m.Item, Money = m.Money, TotalMoney = m.Money, SeasonMoney = m.SeasonMoney, TodayMoney = m.TodayMoney };
    }

    static long MinMoney(int a_iRoomNo) { return a_iRoomNo switch { 1 => 10000, 2 => 100000, 3 => 500000, 4 => 3000000, 5 => 15000000, 6 => 50000000, _ => 0 }; }

    static Member Handle(int a_iType, byte[] a_buf, Member me, TcpClient a_c)
    {
        Console.WriteLine("[tcp] " + a_iType + (me == null ? "" : " from " + me.Idx));
        Stream s = a_c.GetStream();
        void Send<T>(int a_iSendType, T a_packet) { byte[] b = Bytes(a_iSendType, a_packet); s.Write(b, 0, b.Length); }

        if (a_iType == NO_CS_LOGIN)
        {
            cs_login p = Read<cs_login>(a_buf);
            me = s_listMember.FirstOrDefault(m => m.ID == p.UserID);
            if (me != null) me.Conn = a_c;
            Send(NO_SC_LOGIN, new sc_login { ErrorCode = me == null ? -1 : 0, Info = me == null ? new playerinfo() : Info(me) });
            return me;
        }
        if (a_iType == NO_CS_PING) Send(NO_SC_PING, new sc_ping());
        if (me == null) return null;

        switch (a_iType)
        {
            case NO_CS_NICK_CHANGE:
                string strNick = Read<cs_nick_change>(a_buf).Nick;
                bool bTaken = s_listMember.Any(m => m != me && m.Nick == strNick);
                if (!bTaken) me.Nick = strNick;
                Send(NO_SC_NICK_CHANGE, new sc_nick_change { ErrorCode = bTaken ? -1 : 0, Nick = strNick });
                break;
            case NO_CS_AVATAR_CHANGE:
                me.Avatar = Read<cs_avatar_change>(a_buf).Avatar;
                Send(NO_SC_AVATAR_CHANGE, new sc_avatar_change { Avatar = me.Avatar });
                break;
            case NO_CS_ROOM_INTO:
                int iRoomNo = Read<cs_room_into>(a_buf).RoomNo;
                long lMin = MinMoney(iRoomNo);
                int iError = lMin == 0 ? -3 : me.Money < lMin ? -1 : 0;
                Send(NO_SC_ROOM_INTO, new sc_room_into { UserIdx = me.Idx, RoomNo = iRoomNo, ErrorCode = iError, Info = new roominfo { RoomNo = iRoomNo, RoomTitle = "채널 " + iRoomNo, Min_Money = (int)lMin, CurUser = 1 } });
                if (iError != 0) break;
                me.RoomNo = iRoomNo;
                me.TableMoney = Math.Min(me.Money, lMin * 10);
                sc_game_init init = new sc_game_init { FirstRoomUser = me.Idx, GameUserStatus = new int[MAX_ROOMUSER], TableMoney = new long[MAX_ROOMUSER], Gamer = new playerinfo[MAX_ROOMUSER] };
                init.Gamer[0] = Info(me);
                init.TableMoney[0] = me.TableMoney;
                Send(NO_SC_GAME_INIT, init);
                break;
            case NO_CS_ROOM_OUT:
                me.RoomNo = 0;
                me.TableMoney = 0;
                Send(NO_SC_ROOM_OUT, new sc_room_out { UserIdx = me.Idx });
                break;
            case NO_CS_GAME_TABLEMONEY_CHARGE:
                me.TableMoney = Math.Min(me.Money, MinMoney(me.RoomNo) * 10);
                Send(NO_SC_GAME_TABLEMONEY_CHARGE, new sc_game_tablemoney_charge { UserIdx = me.Idx, Money = me.Money, TableMoney = me.TableMoney });
                break;
            case NO_CS_ITEM_BUY:
                int iItem = Read<cs_item_buy>(a_buf).Item;
                long lPrice = iItem * 1000000L;
                bool bBuy = iItem > 0 && me.Money >= lPrice;
                if (bBuy)
                {
                    me.Money -= lPrice;
                    me.Item = 1;
                    me.ItemDate = DateTime.Today.AddDays(30).ToString("yyyy-MM-dd");
                }
                Send(NO_SC_ITEM_BUY, new sc_item_buy { ErrorCode = bBuy ? 0 : -1, Player = Info(me) });
                break;
            case NO_CS_CASH_LIMIT_CHECK:
                string strProduct = Read<cs_cash_limit_check>(a_buf).productId;
                Send(NO_SC_CASH_LIMIT_CHECK, new sc_cash_limit_check { errorcode = s_strProduct.Contains(strProduct) ? 0 : -4, productId = strProduct });
                break;
            case NO_CS_RECEIPT_CHECK:
                cs_receipt_check receipt = Read<cs_receipt_check>(a_buf);
                Console.WriteLine("[receipt] " + receipt.productId + " " + receipt.purchaseToken + ": refused, no store to verify with");
                Send(NO_SC_RECEIPT_CHECK, new sc_receipt_check { ErrorCode = -2, productId = receipt.productId, Info = Info(me) });
                break;
        }
        return me;
    }
}
