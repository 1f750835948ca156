/*
 * Wraps Google Play Games sign-in for the rest of the client. Init stores one success callback and
 * one failure callback and activates the platform. SignIn later reports its result through those
 * stored callbacks, so Init must run before SignIn.
 */
using System;
using GooglePlayGames;

public static class GooglePlayServiceLogin
{
    static Action m_actSuccess;
    static Action m_actFailed;

    public static void Init(Action a_actSuccess, Action a_actFailed)
    {
        m_actSuccess = a_actSuccess;
        m_actFailed = a_actFailed;
        PlayGamesPlatform.Activate();
    }

    public static void SignIn(bool a_bSilent)
    {
        PlayGamesPlatform.Instance.Authenticate((bool a_bSuccess) =>
        {
            if (a_bSuccess)
            {
                m_actSuccess();
            }
            else
            {
                m_actFailed();
            }
        }, a_bSilent);
    }

    public static void SignOut()
    {
        PlayGamesPlatform.Instance.SignOut();
    }

    public static string Email()
    {
        return PlayGamesPlatform.Instance.GetUserEmail();
    }
}
