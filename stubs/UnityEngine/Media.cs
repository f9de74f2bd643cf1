// Stand-in for the Unity engine's rendering, audio, animation and UI components (UnityEngine,
// .UI, .Events, .EventSystems, .Video). They keep the state the scripts set and read back; nothing
// is drawn, and sounds print what would play.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Components that store the values scripts set and read back. Audio plays are logged and
    /// recorded by clip name, particle emits are only counted, events call their reflected
    /// persistent targets before added listeners, and video preparation completes through a
    /// later-frame callback.
    /// </summary>
    public class Animator : Behaviour
    {
        public float speed = 1f;
        public Dictionary<string, bool> bools = new Dictionary<string, bool>();
        /// <summary>
        /// Any name is stored and read back here, whereas Unity's Animator warns and ignores a
        /// parameter its controller does not define.
        /// </summary>
        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) { return bools.TryGetValue(name, out bool v) && v; }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class LineRenderer : Behaviour
    {
        public Vector3[] positions = new Vector3[2];
        public float startWidth = 1f, endWidth = 1f;
        public int positionCount
        {
            get { return positions.Length; }
            set { Array.Resize(ref positions, value); }
        }
        public void SetPosition(int index, Vector3 p) { if (index >= 0 && index < positions.Length) positions[index] = p; }
        public Vector3 GetPosition(int index) { return positions[index]; }
    }

    public class ParticleSystem : Component
    {
        public bool emissionEnabled = true;
        public List<Burst> bursts = new List<Burst>();
        public int emitted;
        /// <summary>
        /// Only a counter grows; Unity would spawn that many particles.
        /// </summary>
        public void Emit(int count) { emitted += count; }
        public EmissionModule emission { get { return new EmissionModule(this); } }

        public struct Burst
        {
            public float time;
            public short minCount, maxCount;
            public Burst(float time, short min, short max) { this.time = time; minCount = min; maxCount = max; }
        }
        public struct EmissionModule
        {
            readonly ParticleSystem system;
            internal EmissionModule(ParticleSystem s) { system = s; }
            public bool enabled { get { return system.emissionEnabled; } set { system.emissionEnabled = value; } }
            public void SetBurst(int index, Burst burst)
            {
                while (system.bursts.Count <= index) system.bursts.Add(default(Burst));
                system.bursts[index] = burst;
            }
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;
        public bool playOnAwake;
        /// <summary>
        /// Only Play and Stop change this, so it stays true after a clip would have ended, whereas
        /// Unity clears it when a non-looping clip finishes.
        /// </summary>
        public bool isPlaying;
        public List<string> played = new List<string>();
        void Record(AudioClip c, string how)
        {
            if (mute || c == null) return;
            played.Add(c.name);
            Runtime.Log("[" + how + "] " + c.name);
        }
        void OnEnable() { if (playOnAwake && !isPlaying) Play(); }
        public void Play() { isPlaying = true; Record(clip, "music"); }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip c) { Record(c, "sound"); }
        /// <summary>
        /// The volume is ignored here; Unity scales the one-shot by it.
        /// </summary>
        public void PlayOneShot(AudioClip c, float volume) { Record(c, "sound"); }
    }
}

namespace UnityEngine.Events
{
    public abstract class UnityEventBase
    {
        /// <summary>Scene-wired calls: a target object, a method name and its argument, remapped by Instantiate.</summary>
        public List<(Object target, string method, object arg)> persistent = new List<(Object, string, object)>();
        public void AddPersistent(Object target, string method, object arg = null) { persistent.Add((target, method, arg)); }
        protected void InvokePersistent()
        {
            foreach (var p in persistent.ToList())
            {
                if (!p.target) continue;
                MethodInfo m = p.target.GetType().GetMethods().First(x => x.Name == p.method && x.GetParameters().Length == (p.arg == null ? 0 : 1));
                try { m.Invoke(p.target, p.arg == null ? null : new[] { p.arg }); }
                catch (TargetInvocationException e) { Runtime.Error(e.InnerException); }
            }
        }
        internal UnityEventBase CloneMapped(Dictionary<object, object> map)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType());
            foreach (var p in persistent)
                copy.persistent.Add((map.TryGetValue(p.target, out object t) ? (Object)t : p.target, p.method, p.arg));
            return copy;
        }
    }
    public class UnityEvent : UnityEventBase
    {
        readonly List<Action> listeners = new List<Action>();
        public void AddListener(Action a) { listeners.Add(a); }
        public void Invoke()
        {
            InvokePersistent();
            foreach (Action a in listeners.ToList())
                try { a(); } catch (Exception e) { Runtime.Error(e); }
        }
    }
    public class UnityEvent<T> : UnityEventBase
    {
        readonly List<Action<T>> listeners = new List<Action<T>>();
        public void AddListener(Action<T> a) { listeners.Add(a); }
        public void Invoke(T value)
        {
            InvokePersistent();
            foreach (Action<T> a in listeners.ToList())
                try { a(value); } catch (Exception e) { Runtime.Error(e); }
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }
    public class Text : Graphic
    {
        public string text = "";
        public int fontSize = 14;
    }
    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }
    public class RawImage : Graphic { }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent : Events.UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        public bool interactable = true;
    }

    public class Dropdown : Behaviour
    {
        public class OptionData
        {
            public string text;
            public OptionData(string text) { this.text = text; }
        }
        public class DropdownEvent : Events.UnityEvent<int> { }
        public List<OptionData> options = new List<OptionData>();
        public DropdownEvent onValueChanged = new DropdownEvent();
        int current;
        public int value
        {
            get { return current; }
            set
            {
                // Kept within the options, as Unity's dropdown does.
                value = System.Math.Max(0, System.Math.Min(value, options.Count - 1));
                if (current == value || options.Count == 0) return; current = value; onValueChanged.Invoke(value);
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position;
        public Vector2 pressPosition;
        public Camera pressEventCamera;
    }
    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData e); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData e); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData e); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData e); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData e); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData e); }
}

namespace UnityEngine.Video
{
    /// <summary>Prepares on a later frame, as a video would after loading; nothing is decoded.</summary>
    public class VideoPlayer : Behaviour
    {
        public string url;
        public bool isPrepared { get; private set; }
        public bool isPlaying { get; private set; }
        public void Prepare()
        {
            isPrepared = false;
            string u = url;
            Runtime.Later(() => { if (url == u && !destroyed) isPrepared = true; });
        }
        /// <summary>
        /// Unity's Play prepares the player first when needed; here isPrepared is left as it was
        /// and playback starts at once.
        /// </summary>
        public void Play()
        {
            if (isPlaying) return;
            isPlaying = true;
            Runtime.Log("[video] playing " + url);
        }
        public void Stop() { isPlaying = false; isPrepared = false; }
    }
}
