// Stand-in for the Unity engine: only the members that the launcher's scripts and the example call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using static System.Reflection.BindingFlags;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    }

    public struct Vector4
    {
        public float x, y, z, w;
        public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public static implicit operator Vector4(Vector3 v) => new Vector4(v.x, v.y, v.z, 0);
        public static implicit operator Vector3(Vector4 v) => new Vector3(v.x, v.y, v.z);
    }

    public struct Matrix4x4
    {
        public float m03, m13, m23;
        public static Matrix4x4 Translate(Vector3 v) => new Matrix4x4 { m03 = v.x, m13 = v.y, m23 = v.z };
        public static Vector4 operator *(Matrix4x4 m, Vector4 v) => new Vector4(v.x + m.m03 * v.w, v.y + m.m13 * v.w, v.z + m.m23 * v.w, v.w);
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
        public Vector2 max => new Vector2(x + width, y + height);
    }

    public static class Mathf
    {
        public static float Min(float a, float b) => Math.Min(a, b);
        public static int Max(int a, int b) => Math.Max(a, b);
    }

    public static class Time { public static float deltaTime; }

    public static class Input { public static Vector3 mousePosition; }

    public static class Debug { public static void Log(object message) => Console.WriteLine(message); }

    public static class Application
    {
        public static event Action quitting;
        /// <summary>
        /// Only raises quitting and returns, so the process keeps running; Unity's player shuts
        /// down after raising it.
        /// </summary>
        public static void Quit() => quitting?.Invoke();
    }

    public class Object
    {
        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            var copy = original.Copy(map);
            copy.transform.parent = parent;
            foreach (var component in map.Values.OfType<Component>())
                for (var type = component.GetType(); type != typeof(Object); type = type.BaseType)
                    foreach (var field in type.GetFields(Instance | Public | NonPublic | DeclaredOnly))
                        field.SetValue(component, Map(field.GetValue(component), map));
            return copy;
        }

        static object Map(object value, Dictionary<Object, Object> map)
        {
            if (value is Object[] array)
            {
                array = (Object[])array.Clone();
                for (int i = 0; i < array.Length; i++) array[i] = (Object)Map(array[i], map);
                return array;
            }
            return value is Object target && map.TryGetValue(target, out var mapped) ? mapped : value;
        }
    }

    public class GameObject : Object
    {
        List<Component> m_components = new List<Component>();

        /// <summary>
        /// Every object gets a RectTransform here, whereas Unity's new GameObject() gets a plain
        /// Transform.
        /// </summary>
        public GameObject() => AddComponent<RectTransform>();
        public Transform transform => (Transform)m_components[0];
        public bool activeSelf { get; private set; } = true;
        /// <summary>
        /// Only sets the flag; Unity also calls OnEnable or OnDisable on the object's scripts.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;
        public T[] GetComponents<T>() => m_components.OfType<T>().ToArray();
        public T GetComponent<T>() => GetComponents<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            m_components.Add(component);
            return component;
        }

        internal GameObject Copy(Dictionary<Object, Object> map)
        {
            var copy = (GameObject)MemberwiseClone();
            map[this] = copy;
            copy.m_components = m_components.Select(component => (Component)(map[component] = component.Clone())).ToList();
            foreach (Transform child in transform) child.gameObject.Copy(map);
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        internal Component Clone() => (Component)MemberwiseClone();
    }

    public class MonoBehaviour : Component { }

    public class Transform : Component, IEnumerable
    {
        Transform m_parent;
        Transform[] m_children = [];
        public Vector3 localPosition;

        public Transform parent
        {
            get => m_parent;
            // Keeps localPosition and leaves the child in its old parent's list, while Unity keeps
            // the world position and removes the child from the old parent.
            set { m_parent = value; if (value != null) value.m_children = [.. value.m_children, this]; }
        }

        public Vector3 position
        {
            get => localPosition + (m_parent?.position ?? default);
            set => localPosition = value - (m_parent?.position ?? default);
        }

        public IEnumerator GetEnumerator() => m_children.GetEnumerator();
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public Vector2 anchoredPosition { set => localPosition = value; }
        public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);
        public Matrix4x4 localToWorldMatrix => Matrix4x4.Translate(position);
        public Matrix4x4 worldToLocalMatrix => Matrix4x4.Translate(default(Vector3) - position);
    }

    public enum FilterMode { Point }

    public class Texture : Object { public int width, height; public FilterMode filterMode; }

    public class Texture2D : Texture
    {
        /// <summary>
        /// Width and height are ignored and stay 0 until LoadImage; Unity creates the texture at
        /// that size.
        /// </summary>
        public Texture2D(int width, int height) { }

        public bool LoadImage(byte[] data)
        {
            try { var image = StbImageSharp.ImageResult.FromMemory(data); (width, height) = (image.Width, image.Height); }
            catch (Exception) { return false; }
            return true;
        }
    }

    public class RenderTexture : Texture { public RenderTexture(int width, int height, int depth) { } }

    public class Sprite : Object
    {
        public Texture2D texture;
        /// <summary>
        /// Ignores rect, pivot and pixelsPerUnit, which Unity uses to cut out and place the sprite.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) => new Sprite { texture = texture };
    }

    public class Animator : Component
    {
        public string m_state;
        public void Play(string stateName, int layer, float normalizedTime) => m_state = stateName;
    }
}

namespace UnityEngine.UI
{
    public class Image : Component { public Sprite sprite; }
    public class RawImage : Component { public Texture texture; }
    public class Text : Component { public string text; }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }
    public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
}

namespace UnityEngine.Video
{
    public class VideoPlayer : Component
    {
        public string url;
        public RenderTexture targetTexture;
        public long frame;
        public ushort controlledAudioTrackCount;
        public bool isPlaying { get; private set; }

        void Start() => Play(); // plays on awake, as Unity does by default
        public void SetDirectAudioVolume(ushort trackIndex, float volume) { }
        public void Play() => isPlaying = true;
        public void Pause() => isPlaying = false;
    }
}
