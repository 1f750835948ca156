using System;
using UnityEngine;
using Firebase.Messaging;

public class FirebaseMessageCtrl
{
    static EventHandler<MessageReceivedEventArgs> hg;

    public static void Init()
    {
        FirebaseMessaging.MessageReceived += FirebaseMessaging_MessageReceived;
        FirebaseMessaging.Subscribe("news");
    }


    /// <summary>
    /// 령등로 등학된 toekn을 얻는다.
    /// </summary>
    /// <returns>return token</returns>
    public static String GetRegID()
    {
        using (AndroidJavaClass jactivity = new AndroidJavaClass("com.google.firebase.iid.FirebaseInstanceId"))
        {
            return jactivity.CallStatic<AndroidJavaObject>("getInstance").Call<string>("getToken"); ;          
        }
    }

    private static void FirebaseMessaging_MessageReceived(object sender, MessageReceivedEventArgs e)
    {

    }
}
