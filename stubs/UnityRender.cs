// Stand-in for Unity's rendering side (the host engine and its renderer are not rebuilt): renderers and materials
// keep their state, cameras project points, animators advance their state's normalized time, particles play.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Material : Object
    {
        public Color color { get; set; } = Color.white;
        public Material(string name) { this.name = name; }
        public Material(Material source) { name = source.name + "(Clone)"; color = source.color; }
    }

    public class Font : Object { }
    public class Sprite : Object { }

    public class Renderer : Component
    {
        Material[] slots = new Material[0];
        public bool enabled { get; set; } = true;
        /// <summary>
        /// Only the array is copied, and the Material objects in it are the shared ones. Unity's
        /// materials getter clones the materials themselves for this renderer.
        /// </summary>
        public Material[] materials { get => (Material[])slots.Clone(); set => slots = (Material[])value.Clone(); }
        public Material[] sharedMaterials { get => materials; set => materials = value; }
        /// <summary>
        /// The getter returns the stored Material itself, so setting its color changes it for every
        /// renderer that shares it. Unity's material getter first makes a copy for this renderer.
        /// </summary>
        public Material material { get => slots.FirstOrDefault(); set { if (slots.Length == 0) slots = new Material[1]; slots[0] = value; } }
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        readonly List<Vector3> points = new List<Vector3> { Vector3.zero, Vector3.zero };
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public float startWidth { get; set; } = 1;
        public float endWidth { get; set; } = 1;

        public int positionCount
        {
            get => points.Count;
            set
            {
                while (points.Count > value) points.RemoveAt(points.Count - 1);
                while (points.Count < value) points.Add(Vector3.zero);
            }
        }

        public void SetPosition(int index, Vector3 position) => points[index] = position;

        public void SetPositions(Vector3[] positions)
        {
            for (int i = 0; i < Math.Min(positions.Length, points.Count); i++) points[i] = positions[i];
        }
        public Vector3 GetPosition(int index) => points[index];

        public int GetPositions(Vector3[] positions)
        {
            int n = Math.Min(positions.Length, points.Count);
            points.CopyTo(0, positions, 0, n);
            return n;
        }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Play and Stop only set the flag, and no particles are emitted.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public struct AnimatorStateInfo
    {
        public float normalizedTime { get; internal set; }
    }

    /// <summary>Holds the state that was played and how far it has run; a state lasts <see cref="length"/> seconds.</summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<string, int> integers = new Dictionary<string, int>();
        float time;
        public float length { get; set; } = 1;
        public string state { get; private set; } = "";

        public void SetInteger(string name, int value) => integers[name] = value;
        public int GetInteger(string name) => integers.TryGetValue(name, out var v) ? v : 0;
        public void Play(string stateName) { state = stateName; time = 0; }
        /// <summary>
        /// The hash and layer are ignored and state keeps its old name, so only the time moves.
        /// Unity would switch to the hashed state.
        /// </summary>
        public void Play(int stateNameHash, int layer, float normalizedTime) { time = normalizedTime * length; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { normalizedTime = time / length };

        void Update() => time += Time.deltaTime;
    }

    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
    }

    /// <summary>A perspective camera looking along its forward axis over the whole screen.</summary>
    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60;
        public static Camera main => Engine.Components.OfType<Camera>().FirstOrDefault(c => c.isActiveAndEnabled && c.tag == "MainCamera");

        float HalfHeight(float depth) => (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * depth;

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float h = HalfHeight(p.z), w = h * Screen.width / Screen.height;
            var local = new Vector3((2 * p.x / Screen.width - 1) * w, (2 * p.y / Screen.height - 1) * h, p.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float h = HalfHeight(local.z), w = h * Screen.width / Screen.height;
            return new Vector3((local.x / w + 1) * Screen.width / 2, (local.y / h + 1) * Screen.height / 2, local.z);
        }
    }

    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) => cam == null ? (Vector2)worldPoint : (Vector2)cam.WorldToScreenPoint(worldPoint);

        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = new Vector3(screenPoint.x, screenPoint.y, rect.position.z);
            if (cam == null) return true;
            var origin = cam.transform.position;
            var dir = cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, 1)) - origin;
            float along = Vector3.Dot(dir, rect.forward);
            if (Math.Abs(along) < 1e-6f) return false;
            worldPoint = origin + dir * (Vector3.Dot(rect.position - origin, rect.forward) / along);
            return true;
        }
    }
}
