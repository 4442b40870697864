// Stand-in for Unity's built-in components: Camera (main camera, screen rays), Animator
// (parameters, clips the host declares and their events), and placeholders that hold their state and show or play nothing: renderers,
// materials, shaders, textures, sprites, meshes, lights, text meshes, particle systems, audio.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        const float fieldOfView = 60f;

        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                return EngineHost.SceneObjects().Where(g => g.activeInHierarchy && g.tag == "MainCamera")
                    .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
            }
        }

        /// <summary>A perspective ray from the camera through a screen point (pixels, origin bottom left).</summary>
        public Ray ScreenPointToRay(Vector3 pos)
        {
            float tan = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2), aspect = (float)Screen.width / Screen.height;
            float nx = 2 * pos.x / Screen.width - 1, ny = 2 * pos.y / Screen.height - 1;
            return new Ray(transform.position, transform.rotation * new Vector3(nx * tan * aspect, ny * tan, 1));
        }
    }

    public struct AnimatorStateInfo
    {
        readonly string state;
        internal AnimatorStateInfo(string state) { this.state = state; }
        public bool IsName(string name) { return state == name; }
    }

    public class AnimationEvent
    {
        public float time;
        public string functionName;
    }

    /// <summary>
    /// A clip, the editor's asset, declared by the host: its length and events, and (the
    /// stand-in's own, for the controller's transitions) the trigger or bool that starts it; a
    /// bool set false is written "!name".
    /// </summary>
    public class AnimationClip : Object
    {
        public float length = 1f;
        public AnimationEvent[] events = new AnimationEvent[0];
        public string startedBy;
    }

    /// <summary>
    /// Keeps its parameters; a trigger, or a bool that changes, starts the clip declared for it,
    /// which plays at the animator's speed and sends its events to the object, as Unity does.
    /// </summary>
    public class Animator : Behaviour
    {
        public float speed = 1f;
        Dictionary<string, bool> bools = new Dictionary<string, bool>();
        /// <summary>Stand-in's own: the triggers set so far, in order, for the host to read.</summary>
        public List<string> triggersSet = new List<string>();
        /// <summary>Stand-in's own: the controller's clips, declared by the host.</summary>
        public List<AnimationClip> clips = new List<AnimationClip>();
        AnimationClip playing;
        float clipTime;

        public void SetTrigger(string name) { triggersSet.Add(name); Start(name); }
        public void SetBool(string name, bool value)
        {
            if (GetBool(name) == value) return;
            bools[name] = value;
            Start(value ? name : "!" + name);
        }
        public bool GetBool(string name) { return bools.TryGetValue(name, out bool v) && v; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(playing == null ? "" : playing.name); }

        void Start(string parameter)
        {
            AnimationClip clip = clips.FirstOrDefault(c => c.startedBy == parameter);
            if (clip == null) return;
            playing = clip;
            clipTime = 0;
        }

        /// <summary>Once a frame: moves each playing clip on and sends the events it passes.</summary>
        internal static void Play(List<GameObject> objects, float dt)
        {
            foreach (Animator animator in objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Animator>()).ToList())
            {
                AnimationClip clip = animator.playing;
                if (clip == null || !animator.enabled || animator.destroyed) continue;
                float from = animator.clipTime, to = animator.clipTime += dt * animator.speed;
                foreach (AnimationEvent e in clip.events)
                    if (e.time >= from && e.time < to && animator.playing == clip) animator.gameObject.SendMessage(e.functionName);
                if (to >= clip.length && animator.playing == clip) animator.playing = null;
            }
        }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
        public static Shader Find(string name)
        {
            if (!shaders.TryGetValue(name, out Shader s)) shaders[name] = s = new Shader { name = name };
            return s;
        }
    }

    public class Material : Object
    {
        Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public Shader shader;

        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            colors = new Dictionary<string, Color>(source.colors);
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public void SetColor(string name, Color value) { colors[name] = value; }
        public Color GetColor(string name) { return colors.TryGetValue(name, out Color c) ? c : Color.white; }
    }

    public class Texture : Object { }
    public class Sprite : Object { }
    public class AudioClip : Object { }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material[] shared = new Material[0];
        [NonSerialized] bool instanced;

        public Material sharedMaterial
        {
            get { return shared.Length > 0 ? shared[0] : null; }
            set { shared = new[] { value }; instanced = false; }
        }

        /// <summary>Like Unity, the first read after materials are assigned gives this renderer its own copies.</summary>
        public Material[] materials
        {
            get
            {
                if (!instanced) { shared = shared.Select(m => m == null ? null : new Material(m)).ToArray(); instanced = true; }
                return shared;
            }
            set { shared = value.ToArray(); instanced = false; }
        }
        public Material material
        {
            get { if (shared.Length == 0) materials = new[] { new Material(Shader.Find("Standard")) }; return materials[0]; }
            set { materials = new[] { value }; }
        }
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }
    public class TrailRenderer : Renderer { }
    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
        public Sprite sprite;
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];

        /// <summary>Takes the vertices of every instance, moved by its matrix.</summary>
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes)
        {
            vertices = combine.Where(c => c.mesh != null)
                .SelectMany(c => c.mesh.vertices.Select(v => c.transform.MultiplyPoint3x4(v))).ToArray();
        }
    }

    public struct CombineInstance
    {
        public Mesh mesh;
        public Matrix4x4 transform;
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
    }

    public class Light : Behaviour
    {
        public float intensity = 1f;
    }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class ParticleSystem : Component
    {
        public float startSize = 1f, startSpeed = 5f, startLifetime = 5f;
        /// <summary>Stand-in's own: whether it is playing.</summary>
        public bool playing;
        bool emissionEnabled = true;

        public struct EmissionModule
        {
            readonly ParticleSystem system;
            internal EmissionModule(ParticleSystem system) { this.system = system; }
            public bool enabled { get { return system.emissionEnabled; } set { system.emissionEnabled = value; } }
        }

        public EmissionModule emission { get { return new EmissionModule(this); } }
        public bool enableEmission { get { return emissionEnabled; } set { emissionEnabled = value; } }
        public void Play() { playing = true; }
        public void Clear() { }
        public void Emit(int count) { }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        bool playing;

        public bool isPlaying { get { return playing && isActiveAndEnabled; } }
        public void Play() { playing = true; }
        public void Pause() { playing = false; }
    }

    public static class AudioListener
    {
        public static float volume { get; set; } = 1f;
    }
}

namespace UnityEngine.EventSystems
{
    // The pointer-event system: the menus' buttons are pressed by the host, so nothing more is here.
    public class EventSystem : Behaviour { }
}
