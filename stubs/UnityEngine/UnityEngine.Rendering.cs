// Stand-in for Unity's drawing and animation components as plain data (Animator, renderers, ParticleSystem, Light), plus UnityEngine.Rendering and UnityEngine.SceneManagement.
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Animator : Behaviour
    {
        public float speed = 1f;
        internal Dictionary<string, object> m_parameters = new Dictionary<string, object>();
        internal string m_state;
        internal float m_normalizedTime;

        public void SetBool(string name, bool value) => m_parameters[name] = value;
        public void SetTrigger(string name) => m_parameters[name] = true;
        public void SetInteger(string name, int value) => m_parameters[name] = value;
        public void SetFloat(string name, float value) => m_parameters[name] = value;

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            m_state = stateName;
            if (!float.IsNegativeInfinity(normalizedTime)) m_normalizedTime = normalizedTime;
        }
    }

    public abstract partial class Renderer : Component
    {
        public bool enabled = true;
        internal Material[] m_materials = new Material[0];

        public Material sharedMaterial
        {
            get => m_materials.Length > 0 ? m_materials[0] : null;
            set { if (m_materials.Length == 0) m_materials = new Material[1]; m_materials[0] = value; }
        }

        /// <summary>
        /// The shared material itself is returned and set here, whereas Unity's material getter
        /// gives this renderer its own copy of the material.
        /// </summary>
        public Material material { get => sharedMaterial; set => sharedMaterial = value; }
        public Material[] sharedMaterials { get => (Material[])m_materials.Clone(); set => m_materials = (Material[])value.Clone(); }
        public Material[] materials { get => sharedMaterials; set => sharedMaterials = value; }
    }

    public partial class MeshRenderer : Renderer { }

    public partial class SkinnedMeshRenderer : Renderer { }

    public partial class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public partial class TrailRenderer : Renderer
    {
        /// <summary>
        /// Does nothing in this stub, while Unity's Clear removes all points of the trail.
        /// </summary>
        public void Clear() { }
    }

    public partial class Light : Behaviour
    {
        public float intensity = 1f;
    }

    // Plays for main.duration of game time unless looping; there are no particles.
    public partial class ParticleSystem : Component
    {
        internal float m_duration = 5f;
        internal bool m_loop;
        internal bool m_playing;
        internal double m_startTime;

        public MainModule main => new MainModule(this);

        public bool isPlaying => m_playing && (m_loop || Engine.s_time - m_startTime < m_duration);
        public bool IsAlive(bool withChildren = true) => isPlaying;

        public void Play(bool withChildren = true)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                ps.m_playing = true;
                ps.m_startTime = Engine.s_time;
            }
        }

        public void Stop(bool withChildren = true)
        {
            foreach (ParticleSystem ps in Systems(withChildren)) ps.m_playing = false;
        }

        public void Clear(bool withChildren = true) { }

        IEnumerable<ParticleSystem> Systems(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };

        public partial struct MainModule
        {
            readonly ParticleSystem m_system;
            internal MainModule(ParticleSystem system) { m_system = system; }
            public float duration { get => m_system.m_duration; set => m_system.m_duration = value; }
            public bool loop { get => m_system.m_loop; set => m_system.m_loop = value; }
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}

namespace UnityEngine.SceneManagement
{
    public partial struct Scene
    {
        /// <summary>
        /// Always "Main" in this stub, whereas Unity gives the scene's own name.
        /// </summary>
        public string name => "Main";
    }

    public static partial class SceneManager
    {
        public static Scene GetActiveScene() => new Scene();
    }
}
