// Stand-in for Unity's renderers and animation components: they draw nothing and keep as state
// what a screen would show (colours, texts, line points, triggers, clips), which the example's
// show prints.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material
    {
        public Color color = Color.white;
        public override string ToString() => color.ToString();
    }

    public class Renderer : Behaviour
    {
        public Material material = new Material();
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }

    public class LineRenderer : Renderer
    {
        public List<Vector3> positions = new List<Vector3>();

        public void SetPosition(int index, Vector3 position)
        {
            while (positions.Count <= index) positions.Add(Vector3.zero);
            positions[index] = position;
        }
    }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying;
        public void Play() => isPlaying = true;
    }

    public class Animator : Behaviour
    {
        /// <summary>The triggers set, oldest first.</summary>
        public List<string> triggers = new List<string>();
        public void SetTrigger(string name) => triggers.Add(name);
    }

    public class AnimationClip : Object { }

    public class AnimationState
    {
        public float time;
        public bool enabled;
        public override string ToString() => $"time {time} enabled {enabled}";
    }

    public class Animation : Behaviour
    {
        public AnimationClip clip;
        public bool isPlaying;
        /// <summary>The clip states by name, and how often the pose was sampled.</summary>
        public Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        public int samples;

        public AnimationState this[string name] => states.TryGetValue(name, out var s) ? s : states[name] = new AnimationState();
        public void Sample() => samples++;
        public void Play() => isPlaying = true;
    }
}
