/*
 * Defines the binary message format for a client-server card game: numeric limits and code tables,
 * message IDs for client-to-server (cs_) and server-to-client (sc_) traffic, and one struct per
 * message. Every message struct begins with a packet_header, and all but cs_item_buy and
 * cs_item_buy_start use sequential layout with Pack = 1, so their marshaled image has no padding
 * between fields. Strings and arrays are declared inline with MarshalAs SizeConst, so each message
 * has a fixed size. The shared records playerinfo, game_playerinfo, roominfo, paijokbo and
 * struct_pai are embedded inside larger messages, so changing one of them moves the offsets of
 * every message that contains it. The class holds no state; its constants and nested types are
 * reached as Packet.Name.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Derives from MonoBehaviour but declares only constants and nested types, so nothing here needs
/// an instance or a GameObject to be used.
/// </summary>
public class Packet : UnityEngine.MonoBehaviour
{
	/// <summary>
	/// Several limits equal the literal SizeConst values used below: 5 for seats, 50 for ID,
	/// password and nick, 35 for room title, 9 for the room list and 3 for hand cards. The
	/// attributes repeat the literals instead of naming these constants, so changing a limit here
	/// resizes no struct.
	/// </summary>
	public const int MAX_ROOM = 100;
	public const int MAX_USER = 500;
	public const int MAX_ROOMLIST = 9;
	public const int MAX_USERID = 50;
	public const int MAX_PASSWD = 50;
	public const int MAX_NICK = 50;
	public const int MAX_ROOMUSER = 5;
	public const int MAX_GAMEUSER = 5;
	public const int MAX_ROOMNAME = 35;
	public const int MAX_LEVEL = 10;
	public const int ALL_CARD = 20;
	public const int MAX_CARD = 20;
	public const int MAX_HANDCARD = 3;
	public const int MAX_IP = 3;
	/// <summary>
	/// Betting choice codes 0 through 5. They reuse the same small integers as the status codes
	/// bPLAYING to bDIE2 (bDIE and bPLAYING are both 0), so a raw int does not say which table it
	/// belongs to.
	/// </summary>
	public const int bDIE = 0;
	public const int bCHECK = 1;
	public const int bCALL = 2;
	public const int bMIN = 3;
	public const int bDOUBLE = 4;
	public const int bHALF = 5;
	public const int MY_PORT = 40707;
	/// <summary>
	/// -1 lies outside any zero-based index range, so it cannot collide with a real selection
	/// index.
	/// </summary>
	public const int NO_SELECT = -1;
	public const int MAX_LOG = 30;
	public const int VERSION = 20180320;
	public const int MIN_BETING = 20;
	public const int NOTICETIME = 300;
	public const int JACKRATE = 10;
	public const int MIN_ROOMMONEY = 100;
	/// <summary>
	/// 500,000,000 still fits in a signed 32-bit int (limit 2,147,483,647), which matches the int
	/// Min_Money fields in cs_room_make, cs_room_into, roominfo and sc_game_startpai, while
	/// balances elsewhere are long.
	/// </summary>
	public const int MAX_ROOMMONEY = 500000000;
	public const int PINGCOUNT = 30;
	public const int MAXJOKBO = 9;
	public const int bPLAYING = 0;
	public const int bALLIN = 1;
	public const int bDIE2 = 2;
	public const int d2SUTDA = 2;
	public const int d3SUTDA = 3;
	public const int d3SUTDAH = 4;
	/// <summary>
	/// The LV_ codes run consecutively from 1 to 35 with no gaps or repeats; inserting a code in
	/// the middle means renumbering every later one to keep them distinct.
	/// </summary>
	public const int LV_49 = 1;
	public const int LV_49S = 2;
	public const int LV_47S = 3;
	public const int LV_37S = 4;
	public const int LV_0 = 5;
	public const int LV_1 = 6;
	public const int LV_2 = 7;
	public const int LV_3 = 8;
	public const int LV_4 = 9;
	public const int LV_5 = 10;
	public const int LV_6 = 11;
	public const int LV_7 = 12;
	public const int LV_8 = 13;
	public const int LV_9 = 14;
	public const int LV_46 = 15;
	public const int LV_104 = 16;
	public const int LV_110 = 17;
	public const int LV_19 = 18;
	public const int LV_14 = 19;
	public const int LV_12 = 20;
	public const int LV_11 = 21;
	public const int LV_22 = 22;
	public const int LV_33 = 23;
	public const int LV_44 = 24;
	public const int LV_55 = 25;
	public const int LV_66 = 26;
	public const int LV_77 = 27;
	public const int LV_88 = 28;
	public const int LV_99 = 29;
	public const int LV_37S_V = 30;
	public const int LV_1010 = 31;
	public const int LV_18G = 32;
	public const int LV_13G = 33;
	public const int LV_47S_V = 34;
	public const int LV_38G = 35;
	public const int FEE = 3;
	/// <summary>
	/// NOGAME is 0, so a zero-initialized int field reads as NOGAME until a value is assigned.
	/// </summary>
	public const int WINUSER = 1;
	public const int LOSEUSER = 2;
	public const int NOGAME = 0;
	/// <summary>
	/// 11 matches the SizeConst of both arrays in sc_game_beting.
	/// </summary>
	public const int MAX_BETING = 11;
	/// <summary>
	/// For most request and reply pairs the sc_ ID is the cs_ ID plus 1000, e.g. login 1001 and
	/// 2001. Ping (1044 and 2043) and the purchase-info pair (9091 and 9093) do not follow that
	/// rule, so look IDs up here rather than deriving them.
	/// </summary>
	public const int NO_CS_LOGIN = 1001;
	public const int NO_CS_LOGOUT = 1002;
	public const int NO_CS_ROOMLIST_INFO = 1004;
	public const int NO_CS_PLAYER_INFO = 1005;
	public const int NO_CS_CHAT = 1006;
	public const int NO_CS_ROOM_MAKE = 1007;
	public const int NO_CS_ROOM_INTO = 1008;
	public const int NO_CS_ROOM_OUT = 1009;
	public const int NO_CS_ROOM_INFO = 1010;
	public const int NO_CS_REPORT = 1013;
	public const int NO_CS_ROOM_READY = 1014;
	public const int NO_CS_GAME_INIT = 1015;
	public const int NO_CS_GAME_START = 1016;
	public const int NO_CS_GAME_STARTPAI = 1017;
	public const int NO_CS_GAME_OPENPAI = 1018;
	public const int NO_CS_GAME_BETING = 1020;
	public const int NO_CS_GAME_BETING_RESULT = 1021;
	public const int NO_CS_GAME_NEWPAI = 1022;
	public const int NO_CS_GAME_DELPAI = 1023;
	public const int NO_CS_GAME_DELPAI_RESULT = 1024;
	public const int NO_CS_GAME_FINISH = 1030;
	public const int NO_CS_GAME_RESTART = 1034;
	public const int NO_CS_PING = 1044;
	public const int NO_CS_BANKMONEY_UPDATE = 1051;
	public const int NO_CS_NICK_CHANGE = 1052;
	public const int NO_CS_AVATAR_CHANGE = 1053;
	public const int NO_CS_ROOM_EMOTICON = 1054;
	public const int NO_CS_MONEY_SELECT = 1055;
	public const int NO_CS_ITEM_BUY = 1062;
	public const int NO_CS_ITEM_BUY_START = 1063;
	public const int NO_CS_VIDEO_START = 1070;
	public const int NO_CS_VIDEO_END = 1071;
	public const int NO_CS_LOBBY_RECONN = 1080;
	public const int NO_CS_FREE_MONEY = 1091;
	/// <summary>
	/// Declared out of numeric order: 1025 and 1026 sit between DELPAI_RESULT (1024) and FINISH
	/// (1030), so scan the whole list for a clash before adding an ID.
	/// </summary>
	public const int NO_CS_GAME_TABLEMONEY_CHARGE = 1025;
	public const int NO_CS_GAME_FINISH_DELAY = 1026;
	public const int NO_SC_LOGIN = 2001;
	public const int NO_SC_LOGOUT = 2002;
	public const int NO_SC_ROOMLIST_INFO = 2004;
	public const int NO_SC_PLAYER_INFO = 2005;
	public const int NO_SC_CHAT = 2006;
	public const int NO_SC_ROOM_MAKE = 2007;
	public const int NO_SC_ROOM_INTO = 2008;
	public const int NO_SC_ROOM_OUT = 2009;
	public const int NO_SC_ROOM_INFO = 2010;
	public const int NO_SC_ROOM_CHG = 2011;
	public const int NO_SC_GAME_INIT = 2015;
	public const int NO_SC_GAME_START = 2016;
	public const int NO_SC_GAME_STARTPAI = 2017;
	public const int NO_SC_GAME_OPENPAI = 2018;
	public const int NO_SC_GAME_TURNUSER = 2019;
	public const int NO_SC_GAME_BETING = 2020;
	public const int NO_SC_GAME_BETING_RESULT = 2021;
	public const int NO_SC_GAME_NEWPAI = 2022;
	public const int NO_SC_GAME_DELPAI = 2023;
	public const int NO_SC_GAME_DELPAI_RESULT = 2024;
	public const int NO_SC_GAME_FINISH = 2030;
	public const int NO_SC_GAME_RESTART = 2034;
	public const int NO_SC_GAME_ROOMOUT = 2036;
	public const int NO_SC_GAMING_CHG = 2037;
	public const int NO_SC_ROOM_PRELEAVE = 2038;
	public const int NO_SC_GAME_SPECTATE = 2040;
	public const int NO_SC_GAME_USERINFO = 2041;
	public const int NO_SC_JACKMONEY = 2042;
	public const int NO_SC_PING = 2043;
	public const int NO_SC_NOTICE = 2046;
	public const int NO_SC_JACKPOTWINNER = 2047;
	public const int NO_SC_BANKMONEY_UPDATE = 2051;
	public const int NO_SC_NICK_CHANGE = 2052;
	public const int NO_SC_AVATAR_CHANGE = 2053;
	public const int NO_SC_ROOM_EMOTICON = 2054;
	public const int NO_SC_MONEY_SELECT = 2055;
	public const int NO_SC_ITEM_BUY = 2062;
	public const int NO_SC_EVENT1 = 2071;
	public const int NO_SC_EVENT2 = 2072;
	public const int NO_SC_EVENT3 = 2073;
	public const int NO_SC_LOBBY_RECONN = 2080;
	public const int NO_SC_FREE_MONEY = 2091;
	public const int NO_SC_HIGHROOM_MAKE = 2096;
	public const int NO_SC_GAME_TABLEMONEY_CHARGE = 2025;
	/// <summary>
	/// The 3000 range has no cs_ counterparts in this list.
	/// </summary>
	public const int NO_SC_GAME_TIMER = 3001;
	public const int NO_SC_GAME_MONEY_CHG = 3006;
	public const int NO_CS_RECEIPT_CHECK = 1075;
	public const int NO_SC_RECEIPT_CHECK = 2075;
	public const int NO_CS_CASH_LIMIT_CHECK = 1076;
	public const int NO_SC_CASH_LIMIT_CHECK = 2076;
	public const int NO_CS_GOOGLEPURCHASEINFOREQUEST = 9091;
	public const int NO_SC_GOOGLEPURCHASEINFORESULT = 9093;
	/// <summary>
	/// 12 bytes: the 8-byte header followed by one int at offset 8.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct cs_avatar_change
	{
		public Packet.packet_header ph;
		public int Avatar;
	}
	/// <summary>
	/// 16 bytes; the long starts at offset 8, directly after the header.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct cs_bankmoney_update
	{
		public Packet.packet_header ph;
		public long BankMoneyUpdate;
	}
	/// <summary>
	/// ByValTStr reserves SizeConst characters inline including the terminator, so at most 127
	/// characters of productId survive marshaling and longer text is cut.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct cs_cash_limit_check
	{
		public Packet.packet_header ph;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
		public string productId;
	}
	/// <summary>
	/// The System int sits at offset 8 and the chat buffer follows at offset 12; text past 255
	/// characters is cut, one slot being kept for the terminator.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct cs_chat
	{
		public Packet.packet_header ph;
		public int System;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
		public string chat;
	}
	/// <summary>
	/// Header-only message of 8 bytes; like cs_game_finish_delay, cs_game_tablemoney_charge,
	/// cs_money_select, cs_ping and the video messages, its meaning is carried entirely by nType.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct cs_free_money
	{
		public Packet.packet_header ph;
	}
	/// <summary>
	/// 16 bytes: UserIdx at offset 8 and SelectBeting at offset 12.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct cs_game_beting
	{
		public Packet.packet_header ph;
		public int UserIdx;
		public int SelectBeting;
	}
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct cs_game_beting_result
	{
		public Packet.packet_header ph;
		public int UserIdx;
	}
	/// <summary>
	/// 16 bytes: UserIdx at offset 8 and DelPai at offset 12.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct cs_game_delpai
	{
		public Packet.packet_header ph;
		public int UserIdx;
		public int DelPai;
	}
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct cs_game_delpai_result
	{
		public Packet.packet_header ph;
		public int UserIdx;
	}
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct cs_game_finish
	{
		public Packet.packet_header ph;
		public int UserIdx;
	}
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct cs_game_finish_delay
	{
		public Packet.packet_header ph;
	}
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct cs_game_init
	{
		public Packet.packet_header ph;
		public int UserIdx;
	}
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct cs_game_newpai
	{
		public Packet.packet_header ph;
		public int UserIdx;
	}
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct cs_game_openpai
	{
		public Packet.packet_header ph;
		public int UserIdx;
	}
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct cs_game_restart
	{
		public Packet.packet_header ph;
		public int UserIdx;
	}
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct cs_game_start
	{
		public Packet.packet_header ph;
		public int UserIdx;
	}
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct cs_game_startpai
	{
		public Packet.packet_header ph;
		public int UserIdx;
	}
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct cs_game_tablemoney_charge
	{
		public Packet.packet_header ph;
	}
	/// <summary>
	/// Three fixed string buffers of 128, 128 and 256 characters laid out back to back after the
	/// header, each keeping one slot for the terminator.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct cs_googlepurchaseinforequest
	{
		public Packet.packet_header ph;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
		public string packageName;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
		public string productId;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
		public string purchaseToken;
	}
	/// <summary>
	/// Declared without StructLayout, so the C# default of sequential layout with default packing
	/// applies; because the header and Item are all 4-byte ints, no padding appears and the size is
	/// still 12 bytes.
	/// </summary>
	public struct cs_item_buy
	{
		public Packet.packet_header ph;
		public int Item;
	}
	/// <summary>
	/// Header only, 8 bytes with or without explicit packing.
	/// </summary>
	public struct cs_item_buy_start
	{
		public Packet.packet_header ph;
	}
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct cs_lobby_reconn
	{
		public Packet.packet_header ph;
		public int Count;
	}
	/// <summary>
	/// UserID, UserPwd and MacAddress keep at most 49, 49 and 12 characters, each buffer reserving
	/// one slot for the terminator; the two ints and Count follow the string buffers, so their
	/// offsets depend on the marshaled string width.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct cs_login
	{
		public Packet.packet_header ph;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
		public string UserID;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
		public string UserPwd;
		public int nChannel;
		public int nVersion;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 13)]
		public string MacAddress;
		public int Count;
	}
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct cs_logout
	{
		public Packet.packet_header ph;
		public int ErrorCode;
	}
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct cs_money_select
	{
		public Packet.packet_header ph;
	}
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct cs_nick_change
	{
		public Packet.packet_header ph;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
		public string Nick;
	}
	/// <summary>
	/// PayKey is a raw 20-byte inline array, not a string, so no terminator or text conversion
	/// applies; the marshaled image always reserves 20 bytes for it.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct cs_payload_end
	{
		public Packet.packet_header ph;
		public int Item;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
		public byte[] PayKey;
	}
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct cs_payload_start
	{
		public Packet.packet_header ph;
	}
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct cs_ping
	{
		public Packet.packet_header ph;
	}
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct cs_player_info
	{
		public Packet.packet_header ph;
		public int UserIdx;
	}
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct cs_receipt_check
	{
		public Packet.packet_header ph;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
		public string productId;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
		public string purchaseToken;
	}
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct cs_room_emoticon
	{
		public Packet.packet_header ph;
		public int Emoticon;
	}
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct cs_room_info
	{
		public Packet.packet_header ph;
		public int RoomNo;
	}
	/// <summary>
	/// 24 bytes. It shares its first three fields with cs_room_make, but Max_RoomUser sits at
	/// offset 20 here and at 24 there because cs_room_make inserts BetingRule, so the two layouts
	/// are not interchangeable.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct cs_room_into
	{
		public Packet.packet_header ph;
		public int RoomNo;
		public int Min_Money;
		public int GameType;
		public int Max_RoomUser;
	}
	/// <summary>
	/// 28 bytes: five ints after the header, at offsets 8, 12, 16, 20 and 24.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct cs_room_make
	{
		public Packet.packet_header ph;
		public int RoomNo;
		public int Min_Money;
		public int GameType;
		public int BetingRule;
		public int Max_RoomUser;
	}
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct cs_room_out
	{
		public Packet.packet_header ph;
		public int RoomNo;
	}
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct cs_room_ready
	{
		public Packet.packet_header ph;
		public int UserIdx;
	}
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct cs_roomlist_info
	{
		public Packet.packet_header ph;
		public int ErrorCode;
	}
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct cs_video_end
	{
		public Packet.packet_header ph;
	}
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct cs_video_start
	{
		public Packet.packet_header ph;
	}
	/// <summary>
	/// Differs from playerinfo: it has no Item field and adds TableMoney at the end, so the two
	/// cannot be read in place of each other even though their first fields line up.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct game_playerinfo
	{
		public int RoomNo;
		public int UserIdx;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
		public string UserID;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
		public string Nick;
		public int Image;
		public int Level;
		public long Money;
		public long TotalMoney;
		public long SeasonMoney;
		public long TodayMoney;
		public long TableMoney;
	}
	/// <summary>
	/// 8 bytes: nSize at offset 0 and nType at offset 4 of every message, since each message struct
	/// places ph first.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct packet_header
	{
		public int nSize;
		public int nType;
	}
	/// <summary>
	/// 10 bytes: the 2-byte Pai array, then PaiInfo at offset 2 and Rank at offset 6, left
	/// unaligned because Pack = 1 adds no padding.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct paijokbo
	{
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
		public byte[] Pai;
		public int PaiInfo;
		public int Rank;
	}
	/// <summary>
	/// Item sits between Level and Money; moving it shifts every long after it and every message
	/// that embeds playerinfo.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct playerinfo
	{
		public int RoomNo;
		public int UserIdx;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
		public string UserID;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
		public string Nick;
		public int Image;
		public int Level;
		public int Item;
		public long Money;
		public long TotalMoney;
		public long SeasonMoney;
		public long TodayMoney;
	}
	/// <summary>
	/// Ends with a single byte, and Pack = 1 adds no trailing padding, so in sc_roomlist_info each
	/// of the nine entries begins right after the previous entry's RoomPwd byte.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct roominfo
	{
		public int RoomNo;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 35)]
		public string RoomTitle;
		public int Min_Money;
		public int CurUser;
		public int GameType;
		public int BetingRule;
		public byte RoomPwd;
	}
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct sc_avatar_change
	{
		public Packet.packet_header ph;
		public int Avatar;
	}
	/// <summary>
	/// 28 bytes: ErrorCode at offset 8, BankMoney at offset 12 and Money at offset 20.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct sc_bankmoney_update
	{
		public Packet.packet_header ph;
		public int ErrorCode;
		public long BankMoney;
		public long Money;
	}
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct sc_cash_limit_check
	{
		public Packet.packet_header ph;
		public int errorcode;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
		public string productId;
	}
	/// <summary>
	/// Color and System sit at offsets 8 and 12 and the 256-character Message follows.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct sc_chat
	{
		public Packet.packet_header ph;
		public int Color;
		public int System;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
		public string Message;
	}
	/// <summary>
	/// 24 bytes. sc_event1, sc_event2 and sc_event3 have identical layouts, so only the header's
	/// nType tells them apart.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct sc_event1
	{
		public Packet.packet_header ph;
		public int UserIdx;
		public int EventMoney;
		public long UserMoney;
	}
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct sc_event2
	{
		public Packet.packet_header ph;
		public int UserIdx;
		public int EventMoney;
		public long UserMoney;
	}
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct sc_event3
	{
		public Packet.packet_header ph;
		public int UserIdx;
		public int EventMoney;
		public long UserMoney;
	}
	/// <summary>
	/// A full playerinfo record follows ErrorCode at offset 12.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct sc_free_money
	{
		public Packet.packet_header ph;
		public int ErrorCode;
		public Packet.playerinfo Player;
	}
	/// <summary>
	/// 144 bytes: 8 header + 4 UserIdx + 11 ints (44) + 11 longs (88).
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct sc_game_beting
	{
		public Packet.packet_header ph;
		public int UserIdx;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 11)]
		public int[] BetingInfo;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 11)]
		public long[] BetingMoney;
	}
	/// <summary>
	/// 56 bytes: two ints at offsets 8 and 12, then five longs starting at offset 16.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct sc_game_beting_result
	{
		public Packet.packet_header ph;
		public int UserIdx;
		public int BetingSelect;
		public long BetingMoney;
		public long TotalMoney;
		public long UserGameMoney;
		public long UserBetingMoney;
		public long TableMoney;
	}
	/// <summary>
	/// 12 bytes: the header and one int.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct sc_game_delpai
	{
		public Packet.packet_header ph;
		public int PaiInfo;
	}
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct sc_game_delpai_result
	{
		public Packet.packet_header ph;
		public int PaiInfo;
	}
	/// <summary>
	/// 249 bytes. FinishType is one byte at offset 8, so WinIdx starts at offset 9; the rest is 5
	/// two-byte hands (10), 5 ints (20), two arrays of 5 longs (80), a 2-byte WinPai, WinInfo (4)
	/// and three more arrays of 5 longs (120). Every 5-element array holds one slot per seat.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct sc_game_finish
	{
		public Packet.packet_header ph;
		public byte FinishType;
		public int WinIdx;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
		public Packet.struct_pai[] Pai;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
		public int[] PaiInfo;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
		public long[] UserGameMoney;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
		public long[] TableMoney;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
		public byte[] WinPai;
		public int WinInfo;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
		public long[] WinMoney;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
		public long[] AddMoney;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
		public long[] ChargeIdx;
	}
	/// <summary>
	/// ReStart is a single byte at offset 8, so FirstRoomUser and SunIdx fall at offsets 9 and 13;
	/// the int and long seat arrays follow, then five complete playerinfo records starting at
	/// offset 77.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct sc_game_init
	{
		public Packet.packet_header ph;
		public byte ReStart;
		public int FirstRoomUser;
		public int SunIdx;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
		public int[] GameUserStatus;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
		public long[] TableMoney;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
		public Packet.playerinfo[] Gamer;
	}
	/// <summary>
	/// WinnerID is a 50-character buffer placed between the seat arrays, so GetLoseMoney's offset
	/// depends on its marshaled width.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct sc_game_money_chg
	{
		public Packet.packet_header ph;
		public int Flag;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
		public int[] Useridx;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
		public long[] Money;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
		public string WinnerID;
		public long WinMoney;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
		public long[] GetLoseMoney;
	}
	/// <summary>
	/// 42 bytes: NewPai at offset 8 followed by three 10-byte paijokbo records.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct sc_game_newpai
	{
		public Packet.packet_header ph;
		public int NewPai;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
		public Packet.paijokbo[] Jokbo;
	}
	/// <summary>
	/// 18 bytes: SunIdx at offset 8, five OpenPai bytes at 12 to 16 and PaiInfo as a single byte at
	/// 17, although PaiInfo is an int in the other messages.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct sc_game_openpai
	{
		public Packet.packet_header ph;
		public int SunIdx;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
		public byte[] OpenPai;
		public byte PaiInfo;
	}
	/// <summary>
	/// 38 bytes: five 2-byte hands (10) then five ints (20) after the header.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct sc_game_restart
	{
		public Packet.packet_header ph;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
		public Packet.struct_pai[] Pai;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
		public int[] PaiInfo;
	}
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct sc_game_roomout
	{
		public Packet.packet_header ph;
		public int UserIdx;
	}
	/// <summary>
	/// Six ints occupy offsets 8 to 31; then come five game_playerinfo records, the per-seat
	/// arrays, a 3-byte MyPai and TotalMoney at the end.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct sc_game_spectate
	{
		public Packet.packet_header ph;
		public int FirstRoomUser;
		public int TurnIdx;
		public int SunIdx;
		public int Type;
		public int ReStart;
		public int GameStatus;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
		public Packet.game_playerinfo[] Gamer;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
		public long[] UserBetingMoney;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
		public int[] GameUserStatus;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
		public byte[] OpenPai;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
		public byte[] MyPai;
		public long TotalMoney;
	}
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct sc_game_start
	{
		public Packet.packet_header ph;
		public int UserIdx;
	}
	/// <summary>
	/// 175 bytes: SunIdx (4), a 2-byte Card, PaiInfo and Min_Money (8), TotalMoney (8), five
	/// OpenPai bytes, five ints (20) and three arrays of five longs (120).
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct sc_game_startpai
	{
		public Packet.packet_header ph;
		public int SunIdx;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
		public byte[] Card;
		public int PaiInfo;
		public int Min_Money;
		public long TotalMoney;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
		public byte[] OpenPai;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
		public int[] GameUserStatus;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
		public long[] UserGameMoney;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
		public long[] UserBetingMoney;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
		public long[] TableMoney;
	}
	/// <summary>
	/// 28 bytes: UserIdx at offset 8, Money at 12 and TableMoney at 20.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct sc_game_tablemoney_charge
	{
		public Packet.packet_header ph;
		public int UserIdx;
		public long Money;
		public long TableMoney;
	}
	/// <summary>
	/// 20 bytes; sc_game_turnuser below is the same minus MaxTime, 16 bytes.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct sc_game_timer
	{
		public Packet.packet_header ph;
		public int UserIdx;
		public int Time;
		public int MaxTime;
	}
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct sc_game_turnuser
	{
		public Packet.packet_header ph;
		public int UserIdx;
		public int Time;
	}
	/// <summary>
	/// IntoOut is one byte at offset 12, so Index starts at offset 13 and the embedded
	/// game_playerinfo at offset 17.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct sc_game_userinfo
	{
		public Packet.packet_header ph;
		public int UserIdx;
		public byte IntoOut;
		public int Index;
		public Packet.game_playerinfo Info;
	}
	/// <summary>
	/// 13 bytes: UserIdx at offset 8 and the Gaming byte at offset 12, with no trailing padding.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct sc_gaming_chg
	{
		public Packet.packet_header ph;
		public int UserIdx;
		public byte Gaming;
	}
	/// <summary>
	/// errorcode at offset 8, then four string buffers of 128, 128, 256 and 32 characters; the two
	/// state ints and the long time come after them, so their offsets depend on the marshaled
	/// string width.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct sc_googlepurchaseinforesult
	{
		public Packet.packet_header ph;
		public int errorcode;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
		public string packageName;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
		public string productId;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
		public string purchaseToken;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
		public string orderId;
		public int consumptionState;
		public int purchaseState;
		public long purchaseTimeMillis;
	}
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct sc_highroom_make
	{
		public Packet.packet_header ph;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 200)]
		public string HighRoom;
	}
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct sc_item_buy
	{
		public Packet.packet_header ph;
		public int ErrorCode;
		public Packet.playerinfo Player;
	}
	/// <summary>
	/// 16 bytes: one long after the header.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct sc_jackmoney
	{
		public Packet.packet_header ph;
		public long JackMoney;
	}
	/// <summary>
	/// Notice1 is a raw 256-byte array rather than a ByValTStr, so the receiver must turn the bytes
	/// into text itself; sc_notice instead uses two 100-character string buffers.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct sc_jackpotwinner
	{
		public Packet.packet_header ph;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
		public byte[] Notice1;
	}
	/// <summary>
	/// 12 bytes; mirrors cs_lobby_reconn field for field.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct sc_lobby_reconn
	{
		public Packet.packet_header ph;
		public int Count;
	}
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct sc_login
	{
		public Packet.packet_header ph;
		public int ErrorCode;
		public Packet.playerinfo Info;
	}
	/// <summary>
	/// 16 bytes: UserIdx at offset 8 and ErrorCode at offset 12.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct sc_logout
	{
		public Packet.packet_header ph;
		public int UserIdx;
		public int ErrorCode;
	}
	/// <summary>
	/// 20 bytes: UserIdx at offset 8 and the long UserMoney at offset 12.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct sc_money_select
	{
		public Packet.packet_header ph;
		public int UserIdx;
		public long UserMoney;
	}
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct sc_nick_change
	{
		public Packet.packet_header ph;
		public int ErrorCode;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
		public string Nick;
	}
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct sc_notice
	{
		public Packet.packet_header ph;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 100)]
		public string Notice1;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 100)]
		public string Notice2;
	}
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct sc_payload_end
	{
		public Packet.packet_header ph;
		public int ErrorCode;
		public Packet.playerinfo Player;
	}
	/// <summary>
	/// Carries the same 20-byte raw PayKey layout as cs_payload_end.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct sc_payload_start
	{
		public Packet.packet_header ph;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
		public byte[] PayKey;
	}
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct sc_ping
	{
		public Packet.packet_header ph;
	}
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct sc_player_info
	{
		public Packet.packet_header ph;
		public Packet.playerinfo Info;
	}
	/// <summary>
	/// The embedded playerinfo follows the 128-character productId buffer, so its offset depends on
	/// the marshaled string width.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct sc_receipt_check
	{
		public Packet.packet_header ph;
		public int ErrorCode;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
		public string productId;
		public Packet.playerinfo Info;
	}
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct sc_room_chg
	{
		public Packet.packet_header ph;
		public Packet.roominfo RoomInfo;
	}
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct sc_room_emoticon
	{
		public Packet.packet_header ph;
		public int UserIdx;
		public int Emoticon;
	}
	/// <summary>
	/// The room record is followed by five playerinfo records, one per seat.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct sc_room_info
	{
		public Packet.packet_header ph;
		public Packet.roominfo RoomInfo;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
		public Packet.playerinfo[] info;
	}
	/// <summary>
	/// ErrorCode comes after the embedded roominfo, whose size includes the RoomTitle buffer, so
	/// its offset is not fixed in bytes by this file alone; sc_room_make uses the identical layout.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct sc_room_into
	{
		public Packet.packet_header ph;
		public int UserIdx;
		public int RoomNo;
		public Packet.roominfo Info;
		public int ErrorCode;
	}
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct sc_room_make
	{
		public Packet.packet_header ph;
		public int UserIdx;
		public int RoomNo;
		public Packet.roominfo Info;
		public int ErrorCode;
	}
	/// <summary>
	/// 16 bytes; sc_room_preleave below has the same shape.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct sc_room_out
	{
		public Packet.packet_header ph;
		public int UserIdx;
		public int ErrorCode;
	}
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct sc_room_preleave
	{
		public Packet.packet_header ph;
		public int Useridx;
		public int Leave;
	}
	/// <summary>
	/// ErrorCode and CurInfo sit at offsets 8 and 12, followed by exactly nine roominfo records
	/// packed back to back.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct sc_roomlist_info
	{
		public Packet.packet_header ph;
		public int ErrorCode;
		public int CurInfo;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 9)]
		public Packet.roominfo[] Info;
	}
	/// <summary>
	/// 2 bytes. Wrapping the card pair in a struct lets sc_game_finish and sc_game_restart hold
	/// five pairs inline as a flat 10-byte block.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct struct_pai
	{
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
		public byte[] ArrayPai;
	}
}
