// Test helpers: the server stand-in on loopback, the client started as the example starts it,
// and a loopback peer that plays the game server's part packet by packet.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
    /// <summary>
    /// Field initializers run in order, so Web is picked before Server.Start is given it. Both
    /// servers live for the whole test run.
    /// </summary>
    public static readonly int Web = FreePort(), Port = Server.Start(Web, 0);
    public static StringWriter Out = new StringWriter();

    /// <summary>
    /// The listener is stopped before returning, so nothing holds the port. Tests use this to point
    /// the client at a port with no server.
    /// </summary>
    public static int FreePort()
    {
        TcpListener l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int iPort = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return iPort;
    }

    /// <summary>Starts the client afresh as the example does, with its own PlayerPrefs file unless one is named.</summary>
    public static void Start(string a_strAccount, string a_strPrefs = null)
    {
        Host.Clear();
        // Each Start gets fresh output, so assertions on Out see only this run. The writer is
        // synchronized because client threads print too.
        Out = new StringWriter();
        Console.SetOut(TextWriter.Synchronized(Out));
        Example.Start(a_strAccount, "http://127.0.0.1:" + Web + "/AllinSutda/", "127.0.0.1", a_strPrefs ?? Path.GetTempFileName());
        GameData.Instance.g_iServerPort = Port;
    }

    public static void Do(params string[] a_commands)
    {
        foreach (string c in a_commands) Example.Command(c);
    }

    /// <summary>Runs frames until the condition holds; fails after the seconds given.</summary>
    public static void Until(Func<bool> a_cond, float a_fSeconds = 5)
    {
        // The deadline uses the wall clock, so Host.Skip cannot use up the timeout.
        DateTime end = DateTime.Now.AddSeconds(a_fSeconds);
        while (!a_cond())
        {
            // The condition is checked before each frame, so one that already holds costs no
            // frame.
            Assert.True(DateTime.Now < end, "timed out; the client printed:\n" + Out);
            Host.Frame();
            Thread.Sleep(5);
        }
    }

    public static GameObject Obj(string a_strPath) { return Host.Find(a_strPath); }
    public static bool Shown(string a_strPath) { return Host.Find(a_strPath).activeInHierarchy; }
    public static string Text(string a_strPath) { return Host.Find(a_strPath).GetComponent<UILabel>().text; }

    /// <summary>Signs in with the example's clicks until the lobby shows, and takes the nick if one is given.</summary>
    public static void LogIn(string a_strAccount, string a_strNick = null, string a_strPrefs = null)
    {
        Start(a_strAccount, a_strPrefs);
        Until(() => Shown("LogIn/m_obj_LogIn"));
        Do("click LogIn ConncetButtonPress");
        Until(() => Shown("Lobby/m_obj_Lobby"));
        if (a_strNick == null) return;
        Do("type Popup/m_label_Nick " + a_strNick, "click Popup OnBtnChgNick");
        Until(() => Text("Lobby/m_label_Nick") == a_strNick);
    }

    /// <summary>
    /// First throws if the server has no member with the client's index, for example before login.
    /// </summary>
    public static Member Me { get { return Server.s_listMember.First(m => m.Idx == GameData.Instance.g_iMyIDX); } }
}

/// <summary>A game server that the test drives: it sends the packets it is given and reads what the client sends.</summary>
public class Peer : IDisposable
{
    readonly TcpListener m_listener = new TcpListener(IPAddress.Loopback, 0);
    public NetworkStream m_ns;

    /// <summary>Connects the started client's MyNetWork to this peer, as if it had logged in as a_iMyIdx.</summary>
    public Peer(int a_iMyIdx)
    {
        m_listener.Start();
        // The port and index must be set before ConnectToServer reads them.
        GameData.Instance.g_iServerPort = ((IPEndPoint)m_listener.LocalEndpoint).Port;
        GameData.Instance.g_iMyIDX = a_iMyIdx;
        Assert.True(MyNetWork.Instance.ConnectToServer());
        m_ns = m_listener.AcceptTcpClient().GetStream();
        // Without a timeout, Read would block forever when the client sends nothing.
        m_ns.ReadTimeout = 5000;
    }

    public static byte[] Bytes<T>(int a_iType, T a_packet) { return Server.Bytes(a_iType, a_packet); }
    public void Send(byte[] a_bytes) { m_ns.Write(a_bytes, 0, a_bytes.Length); }
    public void Send<T>(int a_iType, T a_packet) { Send(Bytes(a_iType, a_packet)); }

    /// <summary>The next packet the client sends, skipping pings.</summary>
    public (int type, byte[] bytes) Read()
    {
        while (true)
        {
            byte[] head = new byte[8];
            // The header is an Int32 total length including the header, then an Int32 type. Stream
            // reads may return fewer bytes, so loop until all 8 arrive.
            for (int n = 0; n < 8; n += m_ns.Read(head, n, 8 - n)) { }
            // For example, a total of 20 keeps the 8 header bytes and reads 12 more.
            byte[] buf = new byte[BitConverter.ToInt32(head, 0)];
            head.CopyTo(buf, 0);
            for (int n = 8; n < buf.Length; n += m_ns.Read(buf, n, buf.Length - n)) { }
            if (BitConverter.ToInt32(head, 4) != Packet.NO_CS_PING) return (BitConverter.ToInt32(head, 4), buf);
        }
    }

    /// <summary>Hands a packet straight to a receiver, as MyNetWork does with its buffer.</summary>
    public static void Pin<T>(int a_iType, T a_packet, Action<GCHandle> a_recv)
    {
        // The array is pinned so the receiver can read it through the handle's address.
        GCHandle gch = GCHandle.Alloc(Bytes(a_iType, a_packet), GCHandleType.Pinned);
        a_recv(gch);
        // The array is unpinned after the receiver returns, so the handle must not be kept.
        gch.Free();
    }

    public void Dispose() { m_listener.Stop(); m_ns.Close(); }
}
