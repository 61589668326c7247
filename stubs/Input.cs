// Stand-in for the Unity engine (Input, KeyCode, SceneManagement, AsyncOperation): not Unity's code,
// written from the callers in src/ with Unity's documented behaviour. The host sets the input state.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        LeftShift = 304,
        Mouse0 = 323, Mouse1, Mouse2,
        JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4,
        JoystickButton5, JoystickButton6, JoystickButton7, JoystickButton8, JoystickButton9
    }

    public static class Input
    {
        internal static HashSet<KeyCode> held = new HashSet<KeyCode>();
        internal static Dictionary<KeyCode, int> pressedFrame = new Dictionary<KeyCode, int>();
        internal static Dictionary<string, float> axes = new Dictionary<string, float>();

        public static Vector3 mousePosition { get; internal set; }

        internal static void Set(KeyCode key, bool down)
        {
            if (down && held.Add(key))
            {
                pressedFrame[key] = Time.frameCount + 1;
            }
            else if (!down)
            {
                held.Remove(key);
            }
        }

        public static bool GetKey(KeyCode key)
        {
            return held.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return held.Contains(key) && pressedFrame.TryGetValue(key, out int f) && f == Time.frameCount;
        }

        public static bool GetMouseButton(int button)
        {
            return GetKey(KeyCode.Mouse0 + button);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return GetKeyDown(KeyCode.Mouse0 + button);
        }

        public static bool anyKeyDown
        {
            get
            {
                foreach (KeyCode k in held)
                {
                    if (GetKeyDown(k))
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public static float GetAxis(string axisName)
        {
            // An axis name that is not in the table gives 0 in this stub, unlike Unity, which
            // throws an ArgumentException for an axis that is not set up.
            return axes.TryGetValue(axisName, out float v) ? v : 0f;
        }
    }

    public class AsyncOperation
    {
        internal int sceneIndex;
        internal int createdFrame;

        public bool allowSceneActivation { get; set; } = true;

        // Loading takes one frame; held back by allowSceneActivation, it waits at 0.9.
        public float progress
        {
            // Here progress stays at 0.9 even after isDone is set, and it jumps straight from 0 to
            // 0.9; Unity reports 1 once the load has finished.
            get { return Time.frameCount > createdFrame ? 0.9f : 0f; }
        }

        public bool isDone { get; internal set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        internal static Dictionary<int, Action> builders = new Dictionary<int, Action>();
        internal static List<AsyncOperation> loading = new List<AsyncOperation>();
        internal static int current = -1;

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            AsyncOperation op = new AsyncOperation { sceneIndex = sceneBuildIndex, createdFrame = Time.frameCount };
            loading.Add(op);
            return op;
        }

        internal static void EndOfFrame()
        {
            foreach (AsyncOperation op in loading)
            {
                if (op.allowSceneActivation && Time.frameCount > op.createdFrame)
                {
                    op.isDone = true;
                    Load(op.sceneIndex);
                    return;
                }
            }
        }

        // Unloads every object not kept by DontDestroyOnLoad, then builds the scene.
        internal static void Load(int index)
        {
            loading.Clear();
            Engine.Unload();
            current = index;
            Engine.suspended = true;
            int first = Engine.objects.Count;
            try
            {
                builders[index]();
            }
            finally
            {
                Engine.suspended = false;
            }
            foreach (GameObject go in Engine.objects.GetRange(first, Engine.objects.Count - first))
            {
                if (go.transform.parent is null)
                {
                    Engine.ActivateTree(go);
                }
            }
        }
    }
}
