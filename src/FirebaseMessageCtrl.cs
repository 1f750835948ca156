/*
 * Connects Firebase Cloud Messaging: Init registers the message handler and subscribes to the news
 * topic, and GetRegID reads the device token through the Java FirebaseInstanceId API.
 */
using System;
using UnityEngine;
using Firebase.Messaging;

public class FirebaseMessageCtrl
{
    public static void Init()
    {
        FirebaseMessaging.MessageReceived += FirebaseMessaging_MessageReceived;
        FirebaseMessaging.Subscribe("news");
    }


    /// <summary>
    /// Firebase에 등록된 token을 얻는다.
    /// </summary>
    /// <returns>return token</returns>
    public static String GetRegID()
    {
        // The using block disposes the Java class reference once the token has been read.
        using (AndroidJavaClass jInstanceId = new AndroidJavaClass("com.google.firebase.iid.FirebaseInstanceId"))
        {
            return jInstanceId.CallStatic<AndroidJavaObject>("getInstance").Call<string>("getToken");
        }
    }

    private static void FirebaseMessaging_MessageReceived(object sender, MessageReceivedEventArgs e)
    {

    }
}
