// Stand-in for the Unity engine (not the engine): animator states, camera, renderers, sound and UI.
// Meshes and materials are blank placeholders; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A state of the saved controller: the bool that enters it, its clip's length, its behaviours.</summary>
    public class AnimatorState
    {
        public string parameter;
        public float length = 1;
        public bool exitAtEnd;
        public StateMachineBehaviour[] behaviours = new StateMachineBehaviour[0];
    }

    public struct AnimatorStateInfo
    {
        public float normalizedTime;
    }

    public class Animator : Behaviour
    {
        public List<AnimatorState> states = new List<AnimatorState>();
        readonly Dictionary<string, bool> parameters = new Dictionary<string, bool>();
        AnimatorState current;
        float time;

        public bool GetBool(string name) => parameters.TryGetValue(name, out bool value) && value;
        public bool IsInTransition(int layerIndex) => false;

        public void SetBool(string name, bool value)
        {
            bool was = GetBool(name);
            parameters[name] = value;
            AnimatorState state = states.Find(s => s.parameter == name);
            if (value && !was && state != null)
            {
                Exit();
                current = state;
                time = 0;
            }
        }

        internal void Step()
        {
            if (current == null)
                return;
            time += Time.deltaTime;
            foreach (StateMachineBehaviour behaviour in current.behaviours)
                behaviour.OnStateUpdate(this, new AnimatorStateInfo { normalizedTime = time / current.length }, 0);
            if (!GetBool(current.parameter) || current.exitAtEnd && time >= current.length)
                Exit();
        }

        void Exit()
        {
            AnimatorState state = current;
            current = null;
            if (state == null)
                return;
            foreach (StateMachineBehaviour behaviour in state.behaviours)
                behaviour.OnStateExit(this, new AnimatorStateInfo { normalizedTime = time / state.length }, 0);
        }
    }

    /// <summary>A top-down orthographic camera: screen pixels map to world x and z under it, looking down -y.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 10;
        public int pixelWidth = 100, pixelHeight = 200;

        public static Camera main => Object.FindObjectOfType<Camera>();
        float pixelsPerUnit => pixelHeight / (2 * orthographicSize);

        public Ray ScreenPointToRay(Vector3 position) => new Ray(
            transform.position + new Vector3(position.x - pixelWidth / 2f, 0, position.y - pixelHeight / 2f) * (1 / pixelsPerUnit),
            new Vector3(0, -1, 0));

        public Vector3 ViewportToScreenPoint(Vector3 position) => new Vector3(position.x * pixelWidth, position.y * pixelHeight, position.z);
    }

    public class Material : Object { }

    public class MeshRenderer : Component
    {
        public Material material;
    }

    public class TextMesh : Component
    {
        public string text;
    }

    public class AudioClip : Object
    {
        public float length;
    }

    /// <summary>Plays nothing aloud: a clip counts as playing for its length after Play.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        float startedAt = float.MinValue;

        public bool isPlaying => clip != null && Time.unscaledTime - startedAt < clip.length;
        public void Play() => startedAt = Time.unscaledTime;
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
    }

    /// <summary>A bar whose transform's x scale is its fill.</summary>
    public class Image : Behaviour
    {
        public Color32 color;
    }

    public class Slider : Behaviour
    {
        public float value;
    }

    public class Button : Behaviour
    {
        public Action onClick;
    }
}
