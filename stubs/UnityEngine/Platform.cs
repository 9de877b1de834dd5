// Stand-in for Unity's UI, scene loading and Android bridge: only the members the game's scripts call.
// The activity's doPay goes to a billing stand-in that answers unpaid unless a test sets Billing.paid.
using System;

namespace UnityEngine.UI
{
    public class Button : Component
    {
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent
        {
            private Action listeners;
            public void AddListener(Action call) => listeners += call;
            /// <summary>A click, for the host.</summary>
            public void Invoke() => listeners?.Invoke();
        }
    }

    public class Text : Component
    {
        public string text;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static string loadedScene { get; private set; }

        /// <summary>Keeps the name; the scene loaded replaces every object and coroutine.</summary>
        public static void LoadScene(string sceneName)
        {
            loadedScene = sceneName;
            GameObject.all.Clear();
            MonoBehaviour.waiting.Clear();
        }
    }
}

namespace UnityEngine
{
    /// <summary>Billing stand-in: no payment is ever made; only a test's own call may set paid.</summary>
    public static class Billing
    {
        public static bool paid;
    }

    public class AndroidJavaObject : IDisposable
    {
        /// <summary>doPay answers at once on the ball, as the activity's billing would.</summary>
        public void Call(string methodName, params object[] args)
        {
            if (methodName == "doPay")
                GameObject.Find("Sphere").SendMessage("Buy_Fuhuo_CallBack", Billing.paid ? "1" : "0");
        }

        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
        {
        }

        public T GetStatic<T>(string fieldName) where T : AndroidJavaObject, new() => new T();
    }
}
