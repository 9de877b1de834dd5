// Stand-in for Unity's side of the frame loop: time, input and coroutine waits, set and run by a host.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1;
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }

        /// <summary>Runs one frame of that many real seconds: time, Update on active scripts, due coroutines.</summary>
        public static void Frame(float seconds)
        {
            deltaTime = seconds * timeScale;
            time += deltaTime;
            foreach (GameObject gameObject in GameObject.all.ToArray())
                if (gameObject.activeInHierarchy)
                    gameObject.SendMessage("Update");
            MonoBehaviour.ResumeDue();
            Input.EndFrame();
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public enum TouchPhase { Began, Moved }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 deltaPosition;
    }

    /// <summary>Input as the host sets it; presses and releases last one frame.</summary>
    public static class Input
    {
        private static readonly HashSet<int> held = new HashSet<int>(), down = new HashSet<int>(), up = new HashSet<int>();
        public static Dictionary<string, float> axes = new Dictionary<string, float>();
        public static Touch[] touches = new Touch[0];

        public static void Press(int button) { held.Add(button); down.Add(button); }
        public static void Release(int button) { held.Remove(button); up.Add(button); }
        public static bool GetMouseButton(int button) => held.Contains(button);
        public static bool GetMouseButtonDown(int button) => down.Contains(button);
        public static bool GetMouseButtonUp(int button) => up.Contains(button);
        public static float GetAxis(string axisName) => axes.GetValueOrDefault(axisName);
        public static int touchCount => touches.Length;
        public static Touch GetTouch(int index) => touches[index];

        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
        }
    }
}
