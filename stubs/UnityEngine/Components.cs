// Stand-in of the Unity engine: assets as blank placeholders (Sprite, Texture2D, AudioClip, Material) and the
// components that keep the state the scripts set and read (Canvas, CanvasGroup, AudioSource, Animator, Animation,
// ParticleSystem, renderers, Camera). Nothing is drawn or heard.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width = 64, height = 64;
    }

    public class Texture2D : Texture
    {
        public Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }
        /// <summary>
        /// This stub returns no bytes, unlike Unity, which encodes the texture as PNG.
        /// </summary>
        public byte[] EncodeToPNG() { return new byte[0]; }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        public Rect rect;
        public Vector2 pivot;
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture?.name ?? "" };
        }
    }

    public class AudioClip : Object
    {
        public float length = 1f;
    }

    public class Material : Object
    {
        public Color color = Color.white;
        /// <summary>
        /// The property name is ignored here, unlike Unity, which sets only the named shader
        /// property.
        /// </summary>
        public void SetColor(string property, Color value) { color = value; }
    }

    public class Gradient
    {
        public Color Evaluate(float time) { return Color.white; }
    }

    public class Canvas : Behaviour
    {
        public int sortingOrder;
        public bool overrideSorting;
        public Camera worldCamera;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool mute;
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = clip != null; }
        public void Stop() { isPlaying = false; }
        public void Pause() { isPlaying = false; }
        public void PlayOneShot(AudioClip c) { }
        public void PlayOneShot(AudioClip c, float volumeScale) { }
    }

    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }

    public class AnimatorControllerParameter
    {
        public string name;
        public AnimatorControllerParameterType type;
    }

    /// <summary>Keeps the state and parameters the scripts set: no animation is played.</summary>
    public class Animator : Behaviour
    {
        public readonly Dictionary<string, object> Parameters = new Dictionary<string, object>();
        public string CurrentState { get; private set; } = "";
        public float speed = 1f;
        public AnimatorControllerParameter[] parameters
        {
            get
            {
                return Parameters.Select(p => new AnimatorControllerParameter
                {
                    name = p.Key,
                    type = p.Value is bool ? AnimatorControllerParameterType.Bool : p.Value is int ? AnimatorControllerParameterType.Int
                         : p.Value is float ? AnimatorControllerParameterType.Float : AnimatorControllerParameterType.Trigger
                }).ToArray();
            }
        }
        public void SetBool(string name, bool value) { Parameters[name] = value; }
        public bool GetBool(string name) { return Parameters.TryGetValue(name, out var v) && v is bool b && b; }
        public void SetInteger(string name, int value) { Parameters[name] = value; }
        public void SetFloat(string name, float value) { Parameters[name] = value; }
        public void SetTrigger(string name) { Parameters[name] = "trigger"; }
        public void Play(string state) { CurrentState = state; }
        public void Play(string state, int layer, float normalizedTime) { CurrentState = state; }
        public void PlayInFixedTime(string state) { CurrentState = state; }
        public void PlayInFixedTime(string state, int layer, float fixedTime) { CurrentState = state; }
        public void CrossFade(string state, float duration) { CurrentState = state; }
        public void CrossFade(string state, float duration, int layer) { CurrentState = state; }
        public void CrossFade(string state, float duration, int layer, float normalizedTime) { CurrentState = state; }
    }

    public class AnimationState
    {
        public string name;
        public float speed = 1f;
        public float time;
        public float length = 1f;
    }

    public class AnimationClip : Object
    {
        public float length = 1f;
    }

    public class Animation : Behaviour
    {
        public AnimationClip clip;
        public bool playAutomatically = true;
        public bool isPlaying { get; private set; }
        public string Playing { get; private set; }
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        public AnimationState this[string name]
        {
            get { if (!states.TryGetValue(name, out var s)) states[name] = s = new AnimationState { name = name }; return s; }
        }
        public bool Play() { return Play(clip != null ? clip.name : ""); }
        /// <summary>
        /// This stub always returns true, unlike Unity, which returns false when no animation of
        /// that name exists.
        /// </summary>
        public bool Play(string name) { isPlaying = true; Playing = name; return true; }
        public void Stop() { isPlaying = false; }
        public void Stop(string name) { isPlaying = false; }
        public void Rewind() { }
        public void Rewind(string name) { }
    }

    /// <summary>Keeps whether it plays and the start speed it is given.</summary>
    public class ParticleSystem : Component
    {
        public float startSpeed = 1f;
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Play(bool withChildren) { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void Stop(bool withChildren) { isPlaying = false; }
        public void Pause() { isPlaying = false; }
        public void Clear() { }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material = new Material();
        public int sortingOrder;
        public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class MeshRenderer : Renderer { }

    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    /// <summary>An orthographic camera over the virtual screen; it maps screen, viewport and world points.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public bool orthographic = true;
        public float nearClipPlane = 0.3f;
        public bool hdr;
        public bool allowHDR { get { return hdr; } set { hdr = value; } }
        public float aspect { get { return (float)Screen.width / Screen.height; } }

        public static Camera main
        {
            get
            {
                var g = GameObject.FindGameObjectWithTag("MainCamera");
                // This stub falls back to any active camera, unlike Unity, which gives null when
                // no camera is tagged MainCamera.
                return g != null ? g.GetComponent<Camera>() : Object.FindObjectOfType<Camera>();
            }
        }

        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            Vector3 c = transform.position;
            float h = orthographicSize, w = h * aspect;
            // Here z passes through and the camera's rotation is ignored, unlike Unity, where z is
            // the distance in front of the camera.
            return new Vector3(c.x + (v.x * 2f - 1f) * w, c.y + (v.y * 2f - 1f) * h, v.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 p) { return ViewportToWorldPoint(new Vector3(p.x / Screen.width, p.y / Screen.height, p.z)); }
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            float h = orthographicSize, w = h * aspect;
            return new Vector3(((p.x - c.x) / w + 1f) / 2f, ((p.y - c.y) / h + 1f) / 2f, p.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 v = WorldToViewportPoint(p);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }
    }

    public static class Gizmos
    {
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    public static class RectTransformUtility
    {
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint)
        {
            Vector3 local = rect.InverseTransformPoint(screenPoint);
            return rect.rect.Contains(new Vector2(local.x, local.y));
        }
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            return RectangleContainsScreenPoint(rect, screenPoint);
        }
    }
}
