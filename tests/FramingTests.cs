/*
 * Checks that the client's receive path rebuilds packets from a raw loopback stream. A packet
 * split across two writes waits until it is complete, two packets in one write are applied in
 * order, and a large burst is handled through to its last packet. The second test checks that game
 * packets queue while Game.m_bReadMsg is false and are applied once it turns true.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Packet;
using static Play;

public class FramingTests
{
    [Fact]
    public void PartialPacketWaits_AndTwoInOneRead_AndABurstPastTheBuffer_AreHandledInOrder()
    {
        Start(null);
        Host.Frame();
        using Peer peer = new Peer(5);
        byte[] first = Peer.Bytes(NO_SC_NOTICE, new sc_notice { Notice1 = "첫째" });
        // Only the first 20 bytes go out, so the client holds a partial frame and the label stays
        // empty through 0.2 seconds of frames.
        peer.Send(first.Take(20).ToArray());
        Host.Run(0.2f);
        Assert.Equal("", Text("Lobby/m_label_Notice1"));

        // The rest of the first packet and a whole second one arrive in one write; the first
        // notice must show before the second.
        peer.Send(first.Skip(20).Concat(Peer.Bytes(NO_SC_NOTICE, new sc_notice { Notice1 = "둘째" })).ToArray());
        Until(() => Text("Lobby/m_label_Notice1") != "");
        Assert.Equal("첫째", Text("Lobby/m_label_Notice1"));
        Until(() => Text("Lobby/m_label_Notice1") == "둘째");

        // A hundred notices in a single write; the sleep lets them reach the socket, and "n99"
        // must end up last.
        peer.Send(Enumerable.Range(0, 100).SelectMany(i => Peer.Bytes(NO_SC_NOTICE, new sc_notice { Notice1 = "n" + i })).ToArray());
        System.Threading.Thread.Sleep(100);
        Until(() => Text("Lobby/m_label_Notice1") == "n99");
    }

    [Fact]
    public void GamePackets_WaitForReadMsg_AndOnlyTheTableCountsWhileTheGameInits()
    {
        Start(null);
        Host.Frame();
        using Peer peer = new Peer(5);
        sc_game_init init = GameTests.Init((5, "나", 1000));
        Game.Instance.m_bReadMsg = false;
        peer.Send(NO_SC_GAME_INIT, init);
        Host.Run(0.2f);
        Assert.Equal("", Text("Game/m_label_Nick[0]"));

        Game.Instance.m_bReadMsg = true;
        Until(() => Text("Game/m_label_Nick[0]") == "나");
        Assert.True(Obj("Game/m_obj_Waiting").activeSelf);

        // With m_bInitGame set, a start and a second init are sent; the flag must clear and the
        // waiting panel stay shown.
        Lobby.Instance.m_bInitGame = true;
        peer.Send(NO_SC_GAME_START, new sc_game_start());
        peer.Send(NO_SC_GAME_INIT, init);
        Until(() => !Lobby.Instance.m_bInitGame);
        Assert.True(Obj("Game/m_obj_Waiting").activeSelf);
    }
}
