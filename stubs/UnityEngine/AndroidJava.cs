// Stand-in for Unity's Android bridge (AndroidJavaClass, AndroidJavaObject) and the game's Android
// activity behind "com.unity3d.player.UnityPlayer".currentActivity. The activity is no real
// phone: Call logs the method with its arguments, and the ad calls answer as the native side
// would through UnitySendMessage, on the "CSJAdController" object.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        protected string className;
        public AndroidJavaObject(string className) { this.className = className; }

        public void Call(string methodName, params object[] args)
        {
            Debug.Log("Android " + className + "." + methodName + "(" + string.Join(", ", Array.ConvertAll(args, a => "\"" + a + "\"")) + ")");
            if (methodName == "ShowRewardVideoAd")
                UnitySendMessage("CSJAdController", "DoRewardVerify");
        }

        /// <summary>How the native side answers: a method called by name on a live GameObject.</summary>
        protected static void UnitySendMessage(string objectName, string methodName) => GameObject.Find(objectName)?.SendMessage(methodName);
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }

        public T GetStatic<T>(string fieldName) where T : AndroidJavaObject
        {
            return (T)(object)new AndroidJavaObject(className + "." + fieldName);
        }
    }
}
