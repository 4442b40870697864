// Stand-in for Unity's Java bridge (AndroidJavaObject, AndroidJavaClass), used because the real Android
// device cannot run here. An object keeps what is set on it, and startActivity prints what it is given.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        // Static fields of Android classes, with the values the Android SDK documents.
        private static readonly Dictionary<string, object> statics = new Dictionary<string, object>
        {
            { "android.content.Intent.ACTION_SEND", "android.intent.action.SEND" },
            { "android.content.Intent.ACTION_CHOOSER", "android.intent.action.CHOOSER" },
            { "android.content.Intent.EXTRA_SUBJECT", "android.intent.extra.SUBJECT" },
            { "android.content.Intent.EXTRA_TEXT", "android.intent.extra.TEXT" },
            { "android.content.Intent.EXTRA_INTENT", "android.intent.extra.INTENT" },
            { "android.content.Intent.EXTRA_TITLE", "android.intent.extra.TITLE" },
            { "com.unity3d.player.UnityPlayer.currentActivity", new AndroidJavaObject("android.app.Activity") }
        };

        private readonly string className;
        private readonly Dictionary<string, object> fields = new Dictionary<string, object>();
        private readonly Dictionary<string, object> extras = new Dictionary<string, object>();

        /// <summary>
        /// The arguments are ignored and no Java object is created, whereas Unity's constructor
        /// builds a Java instance and passes them to its constructor.
        /// </summary>
        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
        }

        // setX(value) keeps the value as x, putExtra(key, value) keeps an extra; both return the object.
        public T Call<T>(string methodName, params object[] args)
        {
            if (methodName == "putExtra")
            {
                extras[(string)args[0]] = args[1];
            }
            else if (methodName.StartsWith("set"))
            {
                fields[char.ToLowerInvariant(methodName[3]) + methodName.Substring(4)] = args[0];
            }
            else
            {
                // Only putExtra and set… calls are handled, and they return this object whatever T
                // is, whereas Unity's bridge calls any Java method and returns that method's
                // result.
                throw new NotSupportedException(className + "." + methodName);
            }
            return (T)(object)this;
        }

        public void Call(string methodName, params object[] args)
        {
            // Nothing runs on a device here, whereas Unity's call invokes the Java method, so
            // startActivity would actually start the activity.
            Debug.Log("Android: " + className + "." + methodName + "(" + string.Join(", ", args) + ")");
        }

        public T GetStatic<T>(string fieldName)
        {
            return (T)statics[className + "." + fieldName];
        }

        // Intent.createChooser(target, title): an ACTION_CHOOSER intent holding the target and the title.
        public T CallStatic<T>(string methodName, params object[] args)
        {
            if (methodName != "createChooser")
            {
                throw new NotSupportedException(className + "." + methodName);
            }
            var chooser = new AndroidJavaObject("android.content.Intent");
            chooser.Call<AndroidJavaObject>("setAction", GetStatic<string>("ACTION_CHOOSER"));
            chooser.Call<AndroidJavaObject>("putExtra", GetStatic<string>("EXTRA_INTENT"), args[0]);
            chooser.Call<AndroidJavaObject>("putExtra", GetStatic<string>("EXTRA_TITLE"), args[1]);
            return (T)(object)chooser;
        }

        public override string ToString()
        {
            var parts = new List<string>();
            foreach (var pair in fields)
            {
                parts.Add(pair.Key + " = " + pair.Value);
            }
            var extraParts = new List<string>();
            foreach (var pair in extras)
            {
                extraParts.Add(pair.Key + " = " + pair.Value);
            }
            if (extraParts.Count > 0)
            {
                parts.Add("extras = { " + string.Join(", ", extraParts) + " }");
            }
            return parts.Count == 0 ? className : className + " { " + string.Join(", ", parts) + " }";
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
