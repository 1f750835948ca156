// Stand-ins for the client's plug-ins: UniWebView (prints the page it would show), Firebase Cloud Messaging
// (no messages arrive here), the IGAWorks analytics plug-in (does nothing) and Google Play Games sign-in
// (the device's account is the one the host names; with none, sign-in fails).
using System;
using UnityEngine;

public class UniWebViewEdgeInsets
{
    public UniWebViewEdgeInsets(int a_iTop, int a_iLeft, int a_iBottom, int a_iRight) { }
}

public enum UniWebViewTransitionEdge { None, Top, Left, Bottom, Right }

public class UniWebView : MonoBehaviour
{
    public UniWebViewEdgeInsets insets;
    public bool autoShowWhenLoadComplete;
    public string url;
    public void Load() { Console.WriteLine("[UniWebView] " + url); }
    public void Hide(bool a_bFade, UniWebViewTransitionEdge a_edge, float a_fDuration, Action a_actDone) { Console.WriteLine("[UniWebView] hidden"); }
}

namespace Firebase.Messaging
{
    public class MessageReceivedEventArgs : EventArgs { }

    public static class FirebaseMessaging
    {
        public static event EventHandler<MessageReceivedEventArgs> MessageReceived;
        public static void Subscribe(string a_strTopic) { }
    }
}

namespace IgaworksUnityAOS
{
    public static class IgaworksUnityPluginAOS
    {
        public static void InitPlugin() { }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        /// <summary>The Google account on this device, as the host names it; null or empty: none.</summary>
        public static string DeviceAccount;
        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();
        string m_strEmail = "";

        public static void Activate() { }

        public void Authenticate(Action<bool> a_actDone, bool a_bSilent)
        {
            m_strEmail = DeviceAccount ?? "";
            a_actDone(m_strEmail != "");
        }

        public void SignOut() { m_strEmail = ""; }
        public string GetUserEmail() { return m_strEmail; }
    }
}
