/*
 * Drives the game table with packets, either sent over a loopback Peer and handled by the frame
 * loop, or pinned straight into one receiver, then checks the labels, sprites and panels the table
 * shows. Init builds a five-seat sc_game_init from (idx, nick, table money) tuples, and Finish
 * builds a fixed finish packet; the tests reuse both. Seats are drawn relative to the local
 * player, so server seat s shows at Game.Place(s), and many assertions depend on that mapping. The
 * last test covers AudioManager's music fade and its sound and music switches.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static Packet;
using static Play;

public class GameTests
{
    /// <summary>A table with these players, seated from seat 0 on.</summary>
    public static sc_game_init Init(params (int idx, string nick, long table)[] a_seats)
    {
        // Every array has five entries; seats past the given tuples keep a null Gamer and zero
        // table money, e.g. Init((5, nick, 1000)) fills only seat 0.
        sc_game_init init = new sc_game_init { GameUserStatus = new int[5], TableMoney = new long[5], Gamer = new playerinfo[5] };
        for (int i = 0; i < a_seats.Length; ++i)
        {
            init.Gamer[i] = new playerinfo { UserIdx = a_seats[i].idx, Nick = a_seats[i].nick };
            init.TableMoney[i] = a_seats[i].table;
        }
        return init;
    }

    /// <summary>
    /// Fixed layout: seat 2 has hand LV_38G and game money 90000, seat 4 has LV_5 and win money
    /// 900, and every seat holds cards 3 and 8. Only the winner idx and the table money change
    /// between calls.
    /// </summary>
    static sc_game_finish Finish(int a_iWinIdx, long[] a_lTable)
    {
        return new sc_game_finish
        {
            WinIdx = a_iWinIdx, TableMoney = a_lTable, PaiInfo = new[] { 0, 0, LV_38G, 0, LV_5 }, UserGameMoney = new long[] { 0, 0, 90000, 0, 0 },
            WinMoney = new long[] { 0, 0, 0, 0, 900 }, AddMoney = new long[5], ChargeIdx = new long[5], WinPai = new byte[2],
            Pai = Enumerable.Range(0, 5).Select(i => new struct_pai { ArrayPai = new byte[] { 3, 8 } }).ToArray(),
        };
    }

    [Fact]
    public void Channel_SeatsMe_AndRoomOutBringsTheLobbyBack()
    {
        // Uses a real server login, enters channel 1 from the lobby list and expects to be seated
        // at place 0 with 100,000; SendRoomOut must bring the lobby back and clear that seat's
        // nick.
        LogIn("table@example.com", "테이블");
        Do("click Lobby/m_obj_Lobby/1 OnBtnClick");
        Until(() => Text("Game/m_label_Nick[0]") == "테이블");
        Assert.Equal("100,000", Text("Game/m_label_Money[0]"));
        Assert.True(Shown("Game/m_obj_Waiting"));
        Do("click Game SendRoomOut");
        Until(() => Shown("Lobby/m_obj_Lobby"));
        Assert.False(Shown("Game/m_obj_Game"));
        Assert.Equal("", Text("Game/m_label_Nick[0]"));
    }

    [Fact]
    public void Hand_PlayedFromPackets_EndsShortAndRecharges()
    {
        Start(null);
        Host.Frame();
        // Effect sound is set to 1 before play; a later assertion expects the bet clip's
        // PlayOneShot line in the output.
        GameData.Instance.g_iEFFSnd = 1;
        using Peer peer = new Peer(7);
        peer.Send(NO_SC_ROOM_INTO, new sc_room_into { RoomNo = 3, Info = new roominfo { Min_Money = 1000 } });
        sc_game_init init = Init((0, "", 0), (0, "", 0), (7, "나", 5000), (0, "", 0), (8, "상대", 6000));
        peer.Send(NO_SC_GAME_INIT, init);
        Until(() => Text("Game/m_label_Nick[2]") == "상대");
        Assert.Equal("나", Text("Game/m_label_Nick[0]"));
        Assert.False(Shown("Game/m_obj_Place[1]"));
        Assert.True(Shown("Game/m_obj_Game"));

        // My cards 3 and 8 give LV_38G, whose name shows at place 0. The opponent's first card
        // stays card_back, and each player has bet 100, making a pot of 200.
        peer.Send(NO_SC_GAME_START, new sc_game_start());
        peer.Send(NO_SC_GAME_STARTPAI, new sc_game_startpai
        {
            Card = new byte[] { 3, 8 }, PaiInfo = LV_38G, TotalMoney = 200, OpenPai = new byte[5], GameUserStatus = new int[5],
            UserGameMoney = new long[5], UserBetingMoney = new long[] { 0, 0, 100, 0, 100 }, TableMoney = new long[] { 0, 0, 4900, 0, 5900 },
        });
        Until(() => Text("Game/m_label_Jokbo[0]") == "삼팔광땡");
        Assert.False(Shown("Game/m_obj_Waiting"));
        Assert.Equal("card_back", Obj("Game/m_sprite_Card1[2]").GetComponent<UISprite>().spriteName);
        Assert.Equal("200", Text("Game/m_label_Total"));

        // The turn goes to idx 8, which is place 2, and then my bet options arrive; entries 2 and
        // 5 of BetingInfo are 1, so those buttons show, while entry 1 is 0 and its button stays
        // hidden.
        peer.Send(NO_SC_GAME_TURNUSER, new sc_game_turnuser { UserIdx = 8 });
        peer.Send(NO_SC_GAME_BETING, new sc_game_beting { UserIdx = 7, BetingInfo = new[] { 1, 0, 1, 0, 0, 1, 0, 0, 0, 0, 0 }, BetingMoney = new long[11] });
        Until(() => Shown("Game/m_obj_BetBtn[5]"));
        Assert.True(Shown("Game/m_obj_Turn[2]") && Shown("Game/m_obj_BetBtn[2]"));
        Assert.False(Shown("Game/m_obj_BetBtn[1]"));

        peer.Send(NO_SC_GAME_BETING_RESULT, new sc_game_beting_result { UserIdx = 7, BetingSelect = bCALL, TotalMoney = 300, TableMoney = 4800 });
        peer.Send(NO_SC_GAME_BETING_RESULT, new sc_game_beting_result { UserIdx = 8, BetingSelect = bHALF, TotalMoney = 450, TableMoney = 5750 });
        Until(() => Text("Game/m_label_Bet[2]") == "하프");
        Assert.Equal("콜", Text("Game/m_label_Bet[0]"));
        Assert.Equal("450", Text("Game/m_label_Total"));
        Assert.Equal(2, Obj("Game/m_obj_ChipBox").transform.childCount);
        Assert.False(Shown("Game/m_obj_BetBtn[5]"));
        Assert.Contains("[Audio] PlayOneShot m_clip_Bet[5]", Out.ToString());

        // Idx 8 wins: its win mark and "+900" from seat 4's win money show at place 2, and my
        // money becomes seat 2's 90000. My table money of 500 is under the room minimum of 1000
        // set above, so the re-game popup opens.
        peer.Send(NO_SC_GAME_FINISH, Finish(8, new long[] { 0, 0, 500, 0, 6650 }));
        Until(() => Shown("Popup/m_obj_ReGame"));
        Assert.True(Shown("Game/m_obj_Win[2]"));
        Assert.Equal("+900", Text("Game/m_label_Bet[2]"));
        Assert.Equal(90000, GameData.Instance.g_lMoney);

        // Re-game sends a table-money charge request first, then a finish carrying my idx 7; the
        // server's charge answer sets 5,500 at place 0 and money to 85000.
        Do("click Popup OnBtnReGame");
        Assert.False(Shown("Popup/m_obj_ReGame"));
        Assert.Equal(NO_CS_GAME_TABLEMONEY_CHARGE, peer.Read().type);
        (int type, byte[] bytes) finish = peer.Read();
        Assert.Equal(NO_CS_GAME_FINISH, finish.type);
        Assert.Equal(7, Server.Read<cs_game_finish>(finish.bytes).UserIdx);
        peer.Send(NO_SC_GAME_TABLEMONEY_CHARGE, new sc_game_tablemoney_charge { UserIdx = 7, Money = 85000, TableMoney = 5500 });
        Until(() => Text("Game/m_label_Money[0]") == "5,500");
        Assert.Equal(85000, GameData.Instance.g_lMoney);
    }

    [Fact]
    public void TableMessages_SpectateComingGoingEmoticonsAndCards()
    {
        Start(null);
        Host.Frame();
        GameData.Instance.g_iMyIDX = 7;
        game_playerinfo[] gamer = new game_playerinfo[5];
        gamer[1] = new game_playerinfo { UserIdx = 7, Nick = "나", TableMoney = 3000 };
        gamer[3] = new game_playerinfo { UserIdx = 8, Nick = "상대", TableMoney = 4000 };
        Peer.Pin(NO_SC_GAME_SPECTATE, new sc_game_spectate
        {
            Gamer = gamer, UserBetingMoney = new long[] { 0, 100, 0, 200, 0 }, GameUserStatus = new[] { 0, 0, 0, bDIE2, 0 },
            OpenPai = new byte[] { 0, 0, 0, 5, 0 }, MyPai = new byte[] { 1, 2, 0 }, TotalMoney = 300,
        }, Game.Instance.RecvGameSpectate);
        Assert.Equal("상대", Text("Game/m_label_Nick[2]"));
        Assert.Equal("다이", Text("Game/m_label_Bet[2]"));
        Assert.Equal("100", Text("Game/m_label_Bet[0]"));
        Assert.Equal("card_5", Obj("Game/m_sprite_Card1[2]").GetComponent<UISprite>().spriteName);
        Assert.Equal("card_2", Obj("Game/m_sprite_Card2[0]").GetComponent<UISprite>().spriteName);

        // Server index 4 is place 3 from my seat 1. A pre-leave for idx 9 marks place 3's leave
        // sign, the emoticon from idx 8 lands at place 2, the game room-out hides place 3, and idx
        // 8's room-out clears place 2's nick.
        Peer.Pin(NO_SC_GAME_USERINFO, new sc_game_userinfo { UserIdx = 9, IntoOut = 1, Index = 4, Info = new game_playerinfo { Nick = "손님", TableMoney = 100 } }, Game.Instance.RecvUserInfo);
        Assert.Equal("손님", Text("Game/m_label_Nick[3]"));
        Peer.Pin(NO_SC_ROOM_PRELEAVE, new sc_room_preleave { Useridx = 9, Leave = 1 }, Game.Instance.RecvResvRoomOut);
        Peer.Pin(NO_SC_ROOM_EMOTICON, new sc_room_emoticon { UserIdx = 8, Emoticon = 3 }, Game.Instance.RecvEmoticon);
        Assert.True(Shown("Game/m_obj_Leave[3]"));
        Assert.Equal("emo_3", Obj("Game/m_sprite_Emoticon[2]").GetComponent<UISprite>().spriteName);
        Peer.Pin(NO_SC_GAME_ROOMOUT, new sc_game_roomout { UserIdx = 9 }, Game.Instance.RecvGameRoomOut);
        Assert.False(Shown("Game/m_obj_Place[3]"));
        Peer.Pin(NO_SC_ROOM_OUT, new sc_room_out { UserIdx = 8 }, Game.Instance.RecvRoomOut);
        Assert.Equal("", Text("Game/m_label_Nick[2]"));

        // Three hand choices with a new card list all their names at place 0. The delete-card
        // prompt then opens, and its result leaves only LV_12's name.
        Peer.Pin(NO_SC_GAME_NEWPAI, new sc_game_newpai
        {
            NewPai = 9,
            Jokbo = new[] { new paijokbo { Pai = new byte[2], PaiInfo = LV_12 }, new paijokbo { Pai = new byte[2], PaiInfo = LV_19 }, new paijokbo { Pai = new byte[2], PaiInfo = LV_1 } },
        }, Game.Instance.RecvNewPai);
        Assert.Equal("알리, 구삥, 한끗", Text("Game/m_label_Jokbo[0]"));
        Peer.Pin(NO_SC_GAME_DELPAI, new sc_game_delpai(), Game.Instance.RecvDelCard);
        Assert.True(Shown("Game/m_obj_DelCard"));
        Peer.Pin(NO_SC_GAME_DELPAI_RESULT, new sc_game_delpai_result { PaiInfo = LV_12 }, Game.Instance.RecvDelCardResult);
        Assert.False(Shown("Game/m_obj_DelCard"));
        Assert.Equal("알리", Text("Game/m_label_Jokbo[0]"));

        // A restart deals 4 and 4 to each seat, and my seat 1's LV_44 name shows at place 0.
        Peer.Pin(NO_SC_GAME_RESTART, new sc_game_restart
        {
            Pai = Enumerable.Range(0, 5).Select(i => new struct_pai { ArrayPai = new byte[] { 4, 4 } }).ToArray(), PaiInfo = new[] { 0, LV_44, 0, 0, 0 },
        }, Game.Instance.ReStartGame);
        Assert.Equal("사땡", Text("Game/m_label_Jokbo[0]"));
    }

    [Fact]
    public void Rules_PlacesFollowMySeat_ReGameBelowTheMinimum_BetAndHandNames()
    {
        Start(null);
        Host.Frame();
        GameData.Instance.g_iMyIDX = 7;
        // My idx 7 sits at server seat 3, so Place(s) = (s - 3 + 5) % 5; seat 0 maps to place 2,
        // which is why "a" shows there.
        Peer.Pin(NO_SC_GAME_INIT, Init((8, "a", 1), (0, "", 0), (0, "", 0), (7, "나", 1), (9, "b", 1)), Game.Instance.RecvGameInit);
        Assert.Equal(new[] { 2, 3, 4, 0, 1 }, Enumerable.Range(0, 5).Select(Game.Instance.Place));
        Assert.Equal("a", Text("Game/m_label_Nick[2]"));

        // Re-seated at seat 0 with a minimum of 1000. Table money of exactly 1000 keeps the
        // re-game popup hidden and 999 opens it, so only money strictly below the minimum counts.
        Peer.Pin(NO_SC_GAME_INIT, Init((7, "나", 1), (8, "a", 1)), Game.Instance.RecvGameInit);
        Game.Instance.m_lMinMoney = 1000;
        Peer.Pin(NO_SC_GAME_FINISH, Finish(7, new long[] { 1000, 0, 0, 0, 0 }), Game.Instance.RecvGameFinish);
        Assert.False(Shown("Popup/m_obj_ReGame"));
        Peer.Pin(NO_SC_GAME_FINISH, Finish(7, new long[] { 999, 0, 0, 0, 0 }), Game.Instance.RecvGameFinish);
        Assert.True(Shown("Popup/m_obj_ReGame"));

        // Bet names run over seven codes from bDIE, with the seventh unnamed; hand codes 0 and 36
        // give empty names.
        Assert.Equal(new[] { "다이", "체크", "콜", "삥", "따당", "하프", "" }, Enumerable.Range(bDIE, 7).Select(Game.BetName));
        Assert.Equal(new[] { "", "구사", "망통", "갑오", "땡잡이", "장땡", "삼팔광땡", "" }, new[] { 0, LV_49, LV_0, LV_9, LV_37S, LV_1010, LV_38G, 36 }.Select(Game.JokboName));
    }

    [Fact]
    public void Chips_OfABetResult_StartUnderTheChipBox_AndMoveIntoThePot()
    {
        Start(null);
        Host.Frame();
        using Peer peer = new Peer(7);
        // The opponent at server seat 3 shows at place 3 from my seat 0.
        peer.Send(NO_SC_GAME_INIT, Init((7, "나", 5000), (0, "", 0), (0, "", 0), (8, "상대", 6000)));
        peer.Send(NO_SC_GAME_BETING_RESULT, new sc_game_beting_result { UserIdx = 8, BetingSelect = bHALF, TotalMoney = 450, TableMoney = 5750 });
        Until(() => Obj("Game/m_obj_ChipBox").transform.childCount == 1);
        // One more frame lets the chip take its start position before it is read. It keeps m_iPos
        // 3 and must lie at x -160..39 and y 70..149 relative to the chip box.
        Host.Frame();
        Transform chip = Obj("Game/m_obj_ChipBox").transform.GetChild(0);
        Assert.Equal(3, chip.GetComponent<Chips>().m_iPos);
        Assert.InRange(chip.localPosition.x, -160, 39);
        Assert.InRange(chip.localPosition.y, 70, 149);
    }

    [Fact]
    public void AudioManager_FadesMusicOverFrames_AndKeepsQuietWhenOff()
    {
        Start(null);
        AudioClip a = new AudioClip("a"), b = new AudioClip("b");
        // ChangeMusic fades rather than switching, so one frame later clip a is still set; within
        // the wait the source must carry b at full volume.
        AudioManager.instance.ChangeMusicImmediate(a);
        AudioManager.instance.ChangeMusic(b);
        Host.Frame();
        Assert.Same(a, AudioManager.instance.audioSource.clip);
        Until(() => AudioManager.instance.audioSource.clip == b && AudioManager.instance.audioSource.volume == 1);
        Assert.Contains("[Audio] Play b", Out.ToString());

        // With sound off, PlayOneShot prints nothing; turning music off stops the source and
        // clears its clip.
        AudioManager.instance.SetSoundPlay(false);
        AudioManager.instance.PlayOneShot(a);
        Assert.DoesNotContain("PlayOneShot", Out.ToString());
        AudioManager.instance.SetMusicPlay(false);
        Assert.False(AudioManager.instance.audioSource.isPlaying);
        Assert.Null(AudioManager.instance.audioSource.clip);
    }
}
