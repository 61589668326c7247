// Stand-in for the Unity engine (sprites, renderers, materials, camera, screen, cursor, animator, sound):
// data only, nothing is drawn or heard. Not Unity's code, written from the callers in src/ with Unity's
// documented behaviour.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class Material : Object
    {
        [NonSerialized]
        internal Dictionary<string, float> floats = new Dictionary<string, float>();

        public Color color = Color.white;

        public Material(string name)
        {
            this.name = name;
        }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            floats = new Dictionary<string, float>(source.floats);
        }

        public void SetFloat(string property, float value)
        {
            floats[property] = value;
        }

        public float GetFloat(string property)
        {
            return floats.TryGetValue(property, out float v) ? v : 0f;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public string sortingLayerName = "Default";
        public int sortingLayerID;
        public int sortingOrder;
        public Material sharedMaterial;

        [NonSerialized]
        private bool ownMaterial;

        // Reading gives this renderer its own copy of the shared material, once.
        public Material material
        {
            get
            {
                if (!ownMaterial)
                {
                    // The copy keeps the source's name, while a material instanced by Unity gets "
                    // (Instance)" added to its name.
                    sharedMaterial = sharedMaterial == null ? new Material("Default") : new Material(sharedMaterial);
                    ownMaterial = true;
                }
                return sharedMaterial;
            }
            set
            {
                sharedMaterial = value;
                ownMaterial = true;
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
        public bool flipY;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class TextMesh : Component
    {
        public string text;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        public static Camera main
        {
            get
            {
                foreach (Behaviour b in Engine.engineParts)
                {
                    if (b is Camera c && !c.destroyed && c.isEnabled && c.gameObject.activeInHierarchy && c.CompareTag("MainCamera"))
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            // This assumes an orthographic camera with no rotation and returns the input z
            // unchanged. Unity uses the camera's real projection and reads position.z as a
            // distance in front of the camera.
            float unit = orthographicSize / (Screen.height / 2f);
            Vector3 p = transform.position;
            return new Vector3(p.x + (position.x - Screen.width / 2f) * unit, p.y + (position.y - Screen.height / 2f) * unit, position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            float unit = orthographicSize / (Screen.height / 2f);
            Vector3 p = transform.position;
            // The z returned here is always 0, while Unity sets it to the point's distance from
            // the camera.
            return new Vector3((position.x - p.x) / unit + Screen.width / 2f, (position.y - p.y) / unit + Screen.height / 2f, 0);
        }
    }

    public static class Screen
    {
        public static int width
        {
            // This stub fixes the screen at 1920 by 1080, unlike Unity, where Screen.width and
            // Screen.height give the current window size in pixels.
            get { return 1920; }
        }

        public static int height
        {
            get { return 1080; }
        }
    }

    public enum CursorLockMode
    {
        None,
        Locked,
        Confined
    }

    public static class Cursor
    {
        public static bool visible = true;
        public static CursorLockMode lockState = CursorLockMode.None;
    }

    // A controller lists its states: the name, the bool parameter that selects it (null for the
    // default state) and the clip length in seconds.
    public class RuntimeAnimatorController : Object
    {
        public List<(string name, string condition, float length)> states = new List<(string name, string condition, float length)>();
    }

    public struct AnimatorStateInfo
    {
        internal string stateName;

        public float normalizedTime { get; internal set; }

        public float length { get; internal set; }

        public bool IsName(string name)
        {
            // Only the plain state name matches here, while Unity also accepts the full path that
            // includes the layer name.
            return stateName == name;
        }
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1f;
        private Dictionary<string, float> parameters = new Dictionary<string, float>();
        [NonSerialized]
        private string state;
        [NonSerialized]
        private float stateTime;

        public void SetBool(string name, bool value)
        {
            parameters[name] = value ? 1f : 0f;
        }

        public bool GetBool(string name)
        {
            return parameters.TryGetValue(name, out float v) && v != 0f;
        }

        public void SetFloat(string name, float value)
        {
            parameters[name] = value;
        }

        public float GetFloat(string name)
        {
            return parameters.TryGetValue(name, out float v) ? v : 0f;
        }

        /// <summary>
        /// This picks the first state whose bool is set, or else the first state with no condition.
        /// Unity instead follows the controller's transitions, with their exit times and blending.
        /// </summary>
        private (string name, string condition, float length) Current()
        {
            (string name, string condition, float length) found = (null, null, 1f);
            if (runtimeAnimatorController == null)
            {
                return found;
            }
            foreach ((string name, string condition, float length) s in runtimeAnimatorController.states)
            {
                if (s.condition == null && found.name == null)
                {
                    found = s;
                }
                else if (s.condition != null && GetBool(s.condition))
                {
                    return s;
                }
            }
            return found;
        }

        internal override void EngineUpdate()
        {
            (string name, string condition, float length) s = Current();
            if (s.name != state)
            {
                state = s.name;
                stateTime = 0;
            }
            stateTime += Time.deltaTime * speed;
        }

        /// <summary>
        /// This stub ignores layerIndex, unlike Unity, which reports the state of the given layer.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            (string name, string condition, float length) s = Current();
            float t = s.name == state ? stateTime : 0;
            return new AnimatorStateInfo { stateName = s.name, normalizedTime = s.length > 0 ? t / s.length : 0, length = s.length };
        }
    }

    public class AudioClip : Object
    {
        public float length = 1f;
    }

    public class AudioSource : Behaviour
    {
        // Every clip started, by name, for the host to show.
        internal static List<string> played = new List<string>();

        public AudioClip clip;
        public bool playOnAwake = true;
        public float volume = 1f;
        [NonSerialized]
        private AudioClip playing;
        [NonSerialized]
        private float startedAt;

        public bool isPlaying
        {
            get { return playing != null && isEnabled && Time.unscaledTime < startedAt + playing.length; }
        }

        public void Play()
        {
            if (clip == null)
            {
                return;
            }
            playing = clip;
            startedAt = Time.unscaledTime;
            played.Add(clip.name);
        }

        public void Stop()
        {
            playing = null;
        }

        public void PlayOneShot(AudioClip c)
        {
            PlayOneShot(c, 1f);
        }

        public void PlayOneShot(AudioClip c, float volumeScale)
        {
            if (c != null)
            {
                played.Add(c.name);
            }
        }

        internal override void EngineOnEnable()
        {
            if (playOnAwake)
            {
                Play();
            }
        }
    }
}

namespace UnityEngine.Rendering
{
    public abstract class VolumeParameter
    {
        public bool overrideState;

        public abstract void SetValue(VolumeParameter parameter);
    }

    public class VolumeParameter<T> : VolumeParameter
    {
        public T value;

        public VolumeParameter(T value, bool overrideState)
        {
            this.value = value;
            this.overrideState = overrideState;
        }

        public override void SetValue(VolumeParameter parameter)
        {
            value = ((VolumeParameter<T>)parameter).value;
        }
    }

    public class FloatParameter : VolumeParameter<float>
    {
        public FloatParameter(float value, bool overrideState = false) : base(value, overrideState)
        {
        }
    }

    public class ColorParameter : VolumeParameter<Color>
    {
        public ColorParameter(Color value, bool overrideState = false) : base(value, overrideState)
        {
        }
    }

    public class VolumeComponent
    {
        public string name;
        public List<VolumeParameter> parameters = new List<VolumeParameter>();
    }

    public class VolumeProfile : Object
    {
        public List<VolumeComponent> components = new List<VolumeComponent>();
    }

    public class Volume : Behaviour
    {
        public VolumeProfile profile;
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position;
        public Vector2 pressPosition;
        public Vector2 delta;
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class Button : Behaviour, UnityEngine.EventSystems.IPointerClickHandler
    {
        public class ButtonClickedEvent
        {
            private List<Action> listeners = new List<Action>();

            public void AddListener(Action call)
            {
                listeners.Add(call);
            }

            public void Invoke()
            {
                foreach (Action a in listeners.ToArray())
                {
                    a();
                }
            }
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        /// <summary>
        /// There is no interactable check here, unlike Unity's Button, which also ignores clicks
        /// while it is not interactable.
        /// </summary>
        public void OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData)
        {
            if (isEnabled && gameObject.activeInHierarchy)
            {
                onClick.Invoke();
            }
        }
    }
}
