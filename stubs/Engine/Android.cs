// Stand-in for the Android device behind Unity's AndroidJavaClass/AndroidJavaObject bridge:
// only the calls that AndroidUtil and FirebaseMessageCtrl make. runOnUiThread runs the runnable at once,
// an AlertDialog's show prints its title and message, and FirebaseInstanceId's getToken gives this install's token.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    public class AndroidJavaObject : IDisposable
    {
        static readonly string s_strToken = Guid.NewGuid().ToString("N");
        readonly string m_strClass;
        readonly Dictionary<string, object> m_dicValue = new Dictionary<string, object>();

        public AndroidJavaObject(string a_strClass, params object[] a_args) { m_strClass = a_strClass; }

        public void Call(string a_strMethod, params object[] a_args) { Call<object>(a_strMethod, a_args); }

        public T Call<T>(string a_strMethod, params object[] a_args)
        {
            switch (a_strMethod)
            {
                case "runOnUiThread": ((AndroidJavaRunnable)a_args[0])(); break;
                case "setTitle": case "setMessage": m_dicValue[a_strMethod] = a_args[0]; break;
                case "show": Console.WriteLine("[AlertDialog] " + m_dicValue["setTitle"] + "\n" + m_dicValue["setMessage"]); break;
                case "getToken": return (T)(object)s_strToken;
            }
            return (T)(object)this;
        }

        public T CallStatic<T>(string a_strMethod, params object[] a_args) { return (T)(object)new AndroidJavaObject(m_strClass); }
        public T GetStatic<T>(string a_strField) { return (T)(object)new AndroidJavaObject(m_strClass + "." + a_strField); }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string a_strClass) : base(a_strClass) { }
    }
}
