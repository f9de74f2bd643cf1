using System;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Builds scene objects as a Unity scene file would hold them: UI objects have a RectTransform
    /// whose world units are screen pixels (an overlay canvas).
    /// </summary>
    public static class Ui
    {
        public static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            go.transform.localPosition = new Vector3(x, y, 0);
            return go;
        }

        public static RectTransform Rect(string name, Transform parent, float x, float y, float w = 100, float h = 100)
        {
            var go = new GameObject(name, typeof(RectTransform));
            if (parent != null) go.transform.SetParent(parent, false);
            var r = (RectTransform)go.transform;
            r.anchoredPosition = new Vector2(x, y);
            r.sizeDelta = new Vector2(w, h);
            return r;
        }

        public static T Add<T>(this GameObject go) where T : Component { return go.AddComponent<T>(); }
        public static T Add<T>(this Component c) where T : Component { return c.gameObject.AddComponent<T>(); }

        public static Text Text(string name, Transform parent, string text = "", float x = 0, float y = 0)
        {
            Text t = Rect(name, parent, x, y, 300, 60).Add<Text>();
            t.text = text;
            return t;
        }

        public static Image Image(string name, Transform parent, string sprite = null, float x = 0, float y = 0, float w = 100, float h = 100)
        {
            Image i = Rect(name, parent, x, y, w, h).Add<Image>();
            if (sprite != null) i.sprite = Sprite(sprite);
            return i;
        }

        /// <summary>A button whose click calls target.method(arg), as a scene's persistent listener.</summary>
        public static Button Button(string name, Transform parent, UnityEngine.Object target, string method, object arg = null, float x = 0, float y = 0)
        {
            Button b = Rect(name, parent, x, y, 200, 80).Add<Button>();
            b.onClick.AddPersistent(target, method, arg);
            return b;
        }

        public static CanvasGroup Group(this Component c, float alpha = 1f)
        {
            CanvasGroup g = c.Add<CanvasGroup>();
            g.alpha = alpha;
            return g;
        }

        /// <summary>A window's animator: "End" set hides it, as the windows' close animation would.</summary>
        public static Animator Window(this Component c)
        {
            Animator a = c.Add<Animator>();
            a.SetBool("End", false);
            return a;
        }

        /// <summary>Placeholder art: the blank file under Resources when there is one, else a named blank.</summary>
        public static Sprite Sprite(string path) { return Placeholder<Sprite>(path); }

        public static AudioClip Clip(string path) { return Placeholder<AudioClip>(path); }

        static T Placeholder<T>(string path) where T : UnityEngine.Object, new()
        {
            T asset = Resources.Load<T>(path);
            if (asset) return asset;
            asset = new T();
            asset.name = path.Substring(path.LastIndexOf('/') + 1);
            return asset;
        }

        public static GameObject Prefab(Func<GameObject> build) { return Runtime.BuildAsset(build); }
    }
}
