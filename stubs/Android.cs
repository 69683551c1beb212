// Stand-in for Unity's Android Java bridge: the app's activity answers by sending the keys JSON to "GameSDKMessage".
using System;
using System.IO;

namespace UnityEngine
{
    public class AndroidJavaClass
    {
        private readonly string className;

        public AndroidJavaClass(string className)
        {
            this.className = className;
        }

        public T GetStatic<T>(string fieldName)
        {
            if (fieldName == "currentActivity" && typeof(T) == typeof(AndroidJavaObject))
            {
                return (T)(object)new AndroidJavaObject();
            }
            throw new ArgumentException("The stand-in knows no static field " + className + "." + fieldName);
        }
    }

    public class AndroidJavaObject
    {
        internal AndroidJavaObject()
        {
        }

        // As the activity does: reads the keys file and sends methodName back with its JSON text.
        public void Call(string methodName, params object[] args)
        {
            string json = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "AndroidKeys.json")).Trim();
            GameObject receiver = GameObject.Find("GameSDKMessage");
            if (receiver == null)
            {
                Debug.LogWarning("Android stand-in: no GameSDKMessage object for " + methodName);
                return;
            }
            receiver.SendMessage(methodName, json);
        }
    }
}
