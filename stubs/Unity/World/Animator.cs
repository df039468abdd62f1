// Stand-in for Unity's Animator: float, int and bool parameters by name and one current state per layer, switched at once by Play and CrossFade, or by the transitions and clip events of a controller the host builds.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AnimatorCullingMode
    {
        AlwaysAnimate = 0
    }

    public enum AnimatorUpdateMode
    {
        Normal = 0
    }

    // The controller asset, as the host builds it: transitions between states on int or bool parameters and the
    // animation events of the states' clips, by full path ("Base Layer.Neutral").
    public class RuntimeAnimatorController : Object
    {
        // The state layer 0 starts in.
        public string defaultState;

        internal readonly List<(string from, string to, string param, int value, float exitTime)> transitions = new List<(string, string, string, int, float)>();
        internal readonly List<(string state, float time, string function, string arg)> events = new List<(string, float, string, string)>();

        // Taken once the state reaches exitTime and, with a parameter, while the parameter equals the value.
        public RuntimeAnimatorController Transition(string from, string to, string param = null, int value = 0, float exitTime = 0f)
        {
            transitions.Add((from, to, param, value, exitTime));
            return this;
        }

        // Sent to the scripts on the animator's object as the clip passes the normalized time.
        public RuntimeAnimatorController Event(string state, float time, string function, string arg = null)
        {
            events.Add((state, time, function, arg));
            return this;
        }
    }

    public class Animator : Behaviour
    {
        // There are no clips: every state lasts this long and does not loop.
        const float ClipLength = 1f;
        const string BaseLayer = "Base Layer.";

        static readonly Dictionary<int, string> hashNames = new Dictionary<int, string>();

        class LayerState
        {
            public int hash;
            public string path;
            public float time;
        }

        Dictionary<string, float> floats = new Dictionary<string, float>();
        Dictionary<string, int> ints = new Dictionary<string, int>();
        Dictionary<string, bool> bools = new Dictionary<string, bool>();
        Dictionary<int, LayerState> layers = new Dictionary<int, LayerState>();

        public bool applyRootMotion { get; set; }

        public AnimatorCullingMode cullingMode { get; set; }

        public AnimatorUpdateMode updateMode { get; set; }

        public float speed { get; } = 1f;

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public bool isInitialized
        {
            get { return runtimeAnimatorController != null; }
        }

        // FNV-1a over the characters; the name is kept so a state played by hash still knows its name.
        public static int StringToHash(string name)
        {
            uint h = 2166136261;
            foreach (char c in name)
            {
                h = (h ^ c) * 16777619;
            }
            int hash = (int)h;
            hashNames[hash] = name;
            return hash;
        }

        public float GetFloat(string name)
        {
            float value;
            floats.TryGetValue(name, out value);
            return value;
        }

        public void SetFloat(string name, float value)
        {
            floats[name] = value;
        }

        public void SetInteger(string name, int value)
        {
            ints[name] = value;
        }

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            Enter(FullPath(stateName, layer), layer, normalizedTime);
        }

        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            string name;
            if (hashNames.TryGetValue(stateNameHash, out name))
            {
                Enter(FullPath(name, layer), layer, normalizedTime);
            }
            else
            {
                EnterHash(stateNameHash, null, layer, normalizedTime);
            }
        }

        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity)
        {
            Play(stateName, layer, normalizedTimeOffset);
        }

        public void CrossFade(int stateHashName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity)
        {
            Play(stateHashName, layer, normalizedTimeOffset);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            Default();
            LayerState state;
            if (!layers.TryGetValue(layerIndex, out state))
            {
                return new AnimatorStateInfo(0, 0, ClipLength, 0f);
            }
            int shortHash = state.hash;
            if (state.path != null)
            {
                shortHash = StringToHash(state.path.Substring(state.path.LastIndexOf('.') + 1));
            }
            return new AnimatorStateInfo(state.hash, shortHash, ClipLength, state.time, state.path);
        }

        void Default()
        {
            if (!layers.ContainsKey(0) && runtimeAnimatorController != null && runtimeAnimatorController.defaultState != null)
            {
                Enter(runtimeAnimatorController.defaultState, 0, 0f);
            }
        }

        public void Update(float deltaTime)
        {
            Default();
            foreach (LayerState state in layers.Values)
            {
                state.time += deltaTime * speed / ClipLength;
            }
            LayerState s;
            if (runtimeAnimatorController == null || !layers.TryGetValue(0, out s) || s.path == null)
            {
                return;
            }
            string path = s.path;
            float from = s.time - deltaTime * speed / ClipLength;
            foreach (var e in runtimeAnimatorController.events.ToArray())
            {
                if (e.state == path && from < e.time && e.time <= s.time && s.path == path)
                {
                    gameObject.SendMessage(e.function, e.arg, SendMessageOptions.DontRequireReceiver);
                }
            }
            foreach (var t in runtimeAnimatorController.transitions)
            {
                int value;
                bool on;
                bool met = t.param == null || (ints.TryGetValue(t.param, out value) && value == t.value)
                    || (bools.TryGetValue(t.param, out on) && on == (t.value != 0));
                if (t.from == s.path && met && s.time >= t.exitTime)
                {
                    Enter(t.to, 0, 0f);
                    break;
                }
            }
        }

        // A copy made by Instantiate starts from no state of its own, as a freshly loaded animator does.
        void Awake()
        {
            floats = new Dictionary<string, float>();
            ints = new Dictionary<string, int>();
            bools = new Dictionary<string, bool>();
            layers = new Dictionary<int, LayerState>();
        }

        void Update()
        {
            Update(Time.deltaTime);
        }

        static string FullPath(string name, int layer)
        {
            if (layer <= 0 && !name.StartsWith(BaseLayer))
            {
                return BaseLayer + name;
            }
            return name;
        }

        void Enter(string path, int layer, float normalizedTime)
        {
            EnterHash(StringToHash(path), path, layer, normalizedTime);
        }

        // A time of -infinity keeps the time of a state that is already playing and starts any other at 0.
        void EnterHash(int hash, string path, int layer, float normalizedTime)
        {
            if (layer < 0)
            {
                layer = 0;
            }
            LayerState state;
            if (!layers.TryGetValue(layer, out state))
            {
                state = new LayerState();
                layers[layer] = state;
            }
            bool same = state.hash == hash;
            state.hash = hash;
            state.path = path;
            if (!float.IsNegativeInfinity(normalizedTime))
            {
                state.time = normalizedTime;
            }
            else if (!same)
            {
                state.time = 0f;
            }
        }
    }

    public struct AnimatorStateInfo
    {
        int shortHash;

        string path;

        internal AnimatorStateInfo(int fullPathHash, int shortHash, float length, float normalizedTime, string path = null)
        {
            this.path = path;
            this.fullPathHash = fullPathHash;
            this.shortHash = shortHash;
            this.length = length;
            this.normalizedTime = normalizedTime;
        }

        public int fullPathHash { get; }

        public float length { get; }

        public float normalizedTime { get; }

        public bool loop
        {
            get { return false; }
        }

        public bool IsName(string name)
        {
            int hash = Animator.StringToHash(name);
            // A path inside the layer ("Attack.Attack1") names the state as well.
            return hash == fullPathHash || hash == shortHash || (path != null && path.EndsWith("." + name));
        }
    }
}
