// Stand-in for the Unity engine: the host's handle on the player loop (not Unity API; the game's
// scripts never see it). Registers scene builders, loads a scene, steps frames, sets input and
// delivers pointer events to a named UI object.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace StandIn
{
    public static class Driver
    {
        public const float FrameTime = 0.02f;

        public static void Register(int buildIndex, Action build)
        {
            SceneManager.builders[buildIndex] = build;
        }

        // Starts over: no objects, clock at zero, default time scale, nothing held.
        public static void Reset(int seed)
        {
            foreach (GameObject go in Engine.objects.ToArray())
            {
                Engine.DestroyNow(go);
            }
            Engine.Sweep();
            Engine.objects.Clear();
            Engine.scripts.Clear();
            Engine.engineParts.Clear();
            Engine.coroutines.Clear();
            Engine.pendingDestroy.Clear();
            Engine.errors.Clear();
            SceneManager.loading.Clear();
            Input.held.Clear();
            Input.axes.Clear();
            Input.mousePosition = Vector3.zero;
            AudioSource.played.Clear();
            touches.Clear();
            Application.quitting = false;
            Time.timeScale = 1f;
            Cursor.visible = true;
            UnityEngine.Random.InitState(seed);
        }

        public static void Load(int buildIndex)
        {
            SceneManager.Load(buildIndex);
        }

        public static void Step()
        {
            Engine.Frame(FrameTime);
        }

        public static void Step(int frames)
        {
            for (int i = 0; i < frames && !Application.quitting; i++)
            {
                Engine.Frame(FrameTime);
            }
        }

        public static int Scene
        {
            get { return SceneManager.current; }
        }

        public static bool Quit
        {
            get { return Application.quitting; }
        }

        // Script errors caught in messages and coroutines, as the engine's console would log them.
        public static List<string> Errors
        {
            get { return Engine.errors; }
        }

        // Names of the clips played since the host last cleared it.
        public static List<string> Sounds
        {
            get { return AudioSource.played; }
        }

        public static IEnumerable<GameObject> Objects
        {
            get { return Engine.objects.ToArray(); }
        }

        public static T[] All<T>() where T : Component
        {
            List<T> found = new List<T>();
            foreach (GameObject go in Engine.objects)
            {
                if (!go.destroyed)
                {
                    found.AddRange(go.GetComponents<T>());
                }
            }
            return found.ToArray();
        }

        // Finds an object by name, active or not.
        public static GameObject FindAny(string name)
        {
            foreach (GameObject go in Engine.objects)
            {
                if (!go.destroyed && go.name == name)
                {
                    return go;
                }
            }
            return null;
        }

        public static void Key(KeyCode key, bool down)
        {
            Input.Set(key, down);
        }

        public static void Axis(string name, float value)
        {
            Input.axes[name] = value;
        }

        public static void Mouse(float x, float y)
        {
            Input.mousePosition = new Vector3(x, y);
        }

        private static readonly Dictionary<GameObject, Vector2> touches = new Dictionary<GameObject, Vector2>();

        // Presses a pointer on the active object (at its centre) if none is down there yet, then drags it
        // by (dx, dy) screen pixels from the press point.
        public static void Touch(GameObject target, float dx, float dy)
        {
            if (!target.activeInHierarchy)
            {
                return;
            }
            Vector2 press = Camera.main == null ? Vector2.zero : (Vector2)Camera.main.WorldToScreenPoint(target.transform.position);
            if (!touches.ContainsKey(target))
            {
                touches[target] = press;
                PointerEventData down = new PointerEventData { position = press, pressPosition = press };
                foreach (IPointerDownHandler h in target.GetComponents<IPointerDownHandler>())
                {
                    Deliver(() => h.OnPointerDown(down));
                }
            }
            press = touches[target];
            PointerEventData drag = new PointerEventData { position = press + new Vector2(dx, dy), pressPosition = press };
            foreach (IDragHandler h in target.GetComponents<IDragHandler>())
            {
                Deliver(() => h.OnDrag(drag));
            }
        }

        public static void Lift(GameObject target)
        {
            if (!touches.TryGetValue(target, out Vector2 press))
            {
                return;
            }
            touches.Remove(target);
            PointerEventData up = new PointerEventData { position = press, pressPosition = press };
            foreach (IPointerUpHandler h in target.GetComponents<IPointerUpHandler>())
            {
                Deliver(() => h.OnPointerUp(up));
            }
        }

        // Pointer down, up and click on the object, as a tap on it.
        public static void Click(GameObject target)
        {
            if (!target.activeInHierarchy)
            {
                return;
            }
            PointerEventData e = new PointerEventData();
            foreach (IPointerDownHandler h in target.GetComponents<IPointerDownHandler>())
            {
                Deliver(() => h.OnPointerDown(e));
            }
            foreach (IPointerUpHandler h in target.GetComponents<IPointerUpHandler>())
            {
                Deliver(() => h.OnPointerUp(e));
            }
            foreach (IPointerClickHandler h in target.GetComponents<IPointerClickHandler>())
            {
                Deliver(() => h.OnPointerClick(e));
            }
        }

        private static void Deliver(Action a)
        {
            try
            {
                a();
            }
            catch (Exception e)
            {
                Engine.Report(e);
            }
        }
    }
}
