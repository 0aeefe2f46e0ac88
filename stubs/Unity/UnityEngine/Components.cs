// Stand-in for UnityEngine (Unity engine): the built-in components the game touches. No rendering, physics
// or audio: Canvas, CanvasGroup, Camera, Renderer and the rest hold their values; Animator records what it is
// told (Play, SetTrigger, SetBool), reports the last played state and sends a state's clip-end event; AudioSource
// records play/stop; raycasts hit nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

    public sealed class Canvas : Behaviour
    {
        public float scaleFactor { get; set; } = 1f;
        public int sortingOrder { get; set; }
        public bool overrideSorting { get; set; }
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
        public Canvas rootCanvas { get { Canvas top = this; for (var t = transform.parent; t != null; t = t.parent) { var c = t.GetComponent<Canvas>(); if (c != null) top = c; } return top; } }
        public static void ForceUpdateCanvases() { }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }

    public sealed class Camera : Behaviour
    {
        internal static Camera mainCamera;
        // The camera tagged MainCamera in the scene, else a blank camera outside the scene.
        public static Camera main
        {
            get
            {
                var tagged = GameObject.FindWithTag("MainCamera");
                var cam = tagged != null ? tagged.GetComponent<Camera>() : null;
                if (cam != null) return cam;
                // With no tagged camera, a camera is built and cached here, whereas Unity returns
                // null.
                if (mainCamera == null)
                {
                    var go = new GameObject("Main Camera") { tag = "MainCamera" };
                    StandIn.Engine.RemoveRoot(go);
                    go.isAsset = true;
                    mainCamera = go.AddComponent<Camera>();
                }
                return mainCamera;
            }
        }
        public float aspect { get; set; } = 16f / 9f;
        public float orthographicSize { get; set; } = 5f;
        public bool orthographic { get; set; }
        public float fieldOfView { get; set; } = 60f;
        public Color backgroundColor { get; set; }
        public RenderTexture targetTexture { get; set; }
        public void Render() { }
        // Screen pixels map onto the world plane z = 0 one to one; the viewport is the screen in 0..1.
        public Vector3 ScreenToWorldPoint(Vector3 p) => new Vector3(p.x, p.y, p.z);
        public Vector3 WorldToScreenPoint(Vector3 p) => p;
        public Vector3 ViewportToWorldPoint(Vector3 p) => new Vector3(p.x * Screen.width, p.y * Screen.height, p.z);
        public Vector3 WorldToViewportPoint(Vector3 p) => new Vector3(p.x / Screen.width, p.y / Screen.height, p.z);
        public Ray ScreenPointToRay(Vector3 p) => new Ray(new Vector3(p.x, p.y, 0), Vector3.forward);
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public Material material { get; set; }
        public Material sharedMaterial { get => material; set => material = value; }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public sealed class MeshRenderer : Renderer { }

    public class Collider : Component { public bool enabled { get; set; } = true; }
    public class BoxCollider : Collider { }
    public class Collider2D : Behaviour { }
    public class BoxCollider2D : Collider2D { }

    public struct RaycastHit { public Collider collider { get; set; } public Vector3 point { get; set; } }
    public struct RaycastHit2D { public Collider2D collider { get; set; } public Vector2 point { get; set; } public static implicit operator bool(RaycastHit2D h) => h.collider != null; }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hit) { hit = default; return false; }
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance) { hit = default; return false; }
    }

    public static class Physics2D
    {
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) => default;
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance) => default;
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; } = 1f;
        public bool mute { get; set; }
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true until Pause or Stop, whereas Unity clears it once a non-looping
        /// clip ends.
        /// </summary>
        public void Play() => isPlaying = clip != null;
        /// <summary>
        /// The delay is ignored, whereas Unity starts the clip after that many seconds.
        /// </summary>
        public void PlayDelayed(float delay) => Play();
        /// <summary>
        /// Plays nothing and leaves isPlaying unchanged, whereas Unity plays the clip once
        /// alongside the current one.
        /// </summary>
        public void PlayOneShot(AudioClip c) { }
        public void Pause() => isPlaying = false;
        public void Stop() => isPlaying = false;
    }

    public sealed class Animation : Behaviour
    {
        public bool Play() => true;
        public bool Play(string name) => true;
        /// <summary>
        /// Always false here, whereas Unity reports true while a clip is playing.
        /// </summary>
        public bool isPlaying => false;
    }

    public class AnimationClip : Object
    {
        public float length { get; set; }
        public bool legacy { get; set; }
        internal readonly Dictionary<string, AnimationCurve> curves = new Dictionary<string, AnimationCurve>();
        public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
        {
            curves[relativePath + "|" + type?.Name + "|" + propertyName] = curve;
            foreach (var k in curve.keys) if (k.time > length) length = k.time;
        }
    }

    public class RuntimeAnimatorController : Object
    {
        /// <summary>
        /// Always empty here, whereas Unity lists the controller's clips.
        /// </summary>
        public AnimationClip[] animationClips => new AnimationClip[0];
        /// <summary>The controller asset's transitions where a trigger (or a bool set true) leads to a state of another name: parameter → state (scene data).</summary>
        public readonly Dictionary<string, string> Transitions = new Dictionary<string, string>();
        /// <summary>The animation events at the end of a state's clip: state → the method called on the animator's object (scene data).</summary>
        public readonly Dictionary<string, string> Events = new Dictionary<string, string>();
    }

    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        readonly Dictionary<string, AnimationClip> overrides = new Dictionary<string, AnimationClip>();
        public AnimatorOverrideController() { }
        public AnimatorOverrideController(RuntimeAnimatorController controller) { runtimeAnimatorController = controller; }
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public AnimationClip this[string name]
        {
            get => overrides.TryGetValue(name, out var c) ? c : null;
            set => overrides[name] = value;
        }
    }

    public struct AnimatorStateInfo
    {
        internal string stateName;
        public float length { get; internal set; }
        public float normalizedTime { get; internal set; }
        public bool IsName(string name) => stateName == name;
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip { get; internal set; }
        public float weight { get; internal set; }
    }

    public sealed class Animator : Behaviour
    {
        /// <summary>What the game told the animator, in order ("Play x", "SetTrigger x", "SetBool x true", ...).</summary>
        public readonly List<string> Calls = new List<string>();
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly HashSet<string> triggers = new HashSet<string>();
        string state = "";

        public RuntimeAnimatorController runtimeAnimatorController { get; set; } = new AnimatorOverrideController();
        public bool isInitialized => gameObject != null && gameObject.activeInHierarchy;
        public float speed { get; set; } = 1f;
        /// <summary>The state last played (Play) or triggered (SetTrigger: the trigger's name, or the state its transition leads to).</summary>
        public string CurrentState => state;

        public void Play(string stateName) => Play(stateName, -1, float.NegativeInfinity);
        public void Play(string stateName, int layer) => Play(stateName, layer, float.NegativeInfinity);
        public void Play(string stateName, int layer, float normalizedTime) { Enter(stateName); Calls.Add("Play " + stateName); }
        /// <summary>
        /// The state changes at once and the trigger stays set until ResetTrigger, whereas Unity
        /// waits for the transition and clears the trigger when a transition uses it; with
        /// Transitions["Open"] = "Opened", SetTrigger("Open") makes CurrentState "Opened", and
        /// without that entry it becomes "Open".
        /// </summary>
        public void SetTrigger(string name) { triggers.Add(name); Enter(runtimeAnimatorController != null && runtimeAnimatorController.Transitions.TryGetValue(name, out var to) ? to : name); Calls.Add("SetTrigger " + name); }
        public void ResetTrigger(string name) { triggers.Remove(name); Calls.Add("ResetTrigger " + name); }
        public bool IsTriggerSet(string name) => triggers.Contains(name);
        public void SetBool(string name, bool value)
        {
            bools[name] = value;
            if (value && runtimeAnimatorController != null && runtimeAnimatorController.Transitions.TryGetValue(name, out var to)) Enter(to);
            Calls.Add($"SetBool {name} {value}");
        }

        /// <summary>The state plays; an event at its clip's end reaches the components of this object, as SendMessage does, once the clip has run.</summary>
        void Enter(string stateName)
        {
            state = stateName;
            if (runtimeAnimatorController != null && runtimeAnimatorController.Events.TryGetValue(stateName, out var method))
                foreach (var mb in GetComponents<MonoBehaviour>()) StandIn.Engine.AddInvoke(mb, method, CurrentClip().length, 0);
        }

        public bool GetBool(string name) => bools.TryGetValue(name, out var v) && v;
        /// <summary>
        /// Float and integer parameters are only recorded in Calls, not stored, whereas Unity keeps
        /// them for GetFloat and GetInteger.
        /// </summary>
        public void SetFloat(string name, float value) => Calls.Add($"SetFloat {name} {value}");
        public void SetInteger(string name, int value) => Calls.Add($"SetInteger {name} {value}");
        public void Rebind() { bools.Clear(); triggers.Clear(); state = ""; Calls.Add("Rebind"); }

        AnimationClip CurrentClip() => (runtimeAnimatorController as AnimatorOverrideController)?[state] ?? new AnimationClip { name = state };
        /// <summary>
        /// normalizedTime is always 0 here, whereas Unity reports how far the state has played.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) => new AnimatorStateInfo { stateName = state, length = CurrentClip().length };
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layer) => new[] { new AnimatorClipInfo { clip = CurrentClip(), weight = 1 } };
    }

    public static class RectTransformUtility
    {
        // Screen space is world space here (see Camera): points pass through the transforms unchanged.
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint) => RectangleContainsScreenPoint(rect, screenPoint, null);
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam) =>
            rect.rect.Contains(rect.InverseTransformPoint(screenPoint));
        /// <summary>
        /// Always true here, whereas Unity returns false when the point cannot be projected onto
        /// the rectangle's plane.
        /// </summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = rect.InverseTransformPoint(screenPoint);
            return true;
        }
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = new Vector3(screenPoint.x, screenPoint.y, rect.position.z);
            return true;
        }
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) => worldPoint;
    }
}
