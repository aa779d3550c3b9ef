// Stand-in for Unity's Android bridge (AndroidJavaClass / AndroidJavaObject). The activity
// (com.unity3d.player.UnityPlayer.currentActivity) logs each call with its arguments; AppQuit quits
// the player; Pay answers unpaid through SendMessage("PayCallBack", "1") to the object AndroidSDK;
// java.util.HashMap holds its puts.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        readonly string className;
        readonly Dictionary<string, string> map = new Dictionary<string, string>();

        public AndroidJavaObject(string className) { this.className = className; }

        public void Call(string methodName, params object[] args)
        {
            Debug.Log("Android " + className + "." + methodName + "(" + string.Join(", ", args.Select(a => a == null ? "null" : a.ToString())) + ")");
            if (methodName == "AppQuit")
            {
                Application.Quit();
            }
            else if (methodName == "Pay")
            {
                // The store's answer comes later: unpaid (any code but "0").
                Engine.Post(() =>
                {
                    GameObject sdk = GameObject.Find("AndroidSDK");
                    if (sdk != null) sdk.SendMessage("PayCallBack", "1");
                });
            }
        }

        public T Call<T>(string methodName, params object[] args)
        {
            if (methodName == "put")
            {
                string key = (string)args[0];
                map.TryGetValue(key, out string previous);
                map[key] = (string)args[1];
                return (T)(object)previous;
            }
            Call(methodName, args);
            return default(T);
        }

        public override string ToString()
        {
            return "{" + string.Join(", ", map.Select(p => p.Key + "=" + p.Value)) + "}";
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }

        public T GetStatic<T>(string fieldName) where T : class
        {
            return new AndroidJavaObject("currentActivity") as T;
        }
    }
}
