// Stand-in for UnityEngine.Animator: plays nothing; keeps its parameters and the state last played or triggered, which counts as at once complete.
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private static readonly Dictionary<int, string> Names = new Dictionary<int, string>();
        private readonly Dictionary<int, AnimatorControllerParameter> _parameters = new Dictionary<int, AnimatorControllerParameter>();
        private readonly Dictionary<int, object> _values = new Dictionary<int, object>();
        private readonly HashSet<int> _heardStates = new HashSet<int>();
        private int _state;

        /// <summary>The parameters set so far (there is no controller to declare them).</summary>
        public AnimatorControllerParameter[] parameters
        {
            get { return _parameters.Values.ToArray(); }
        }

        /// <summary>The CRC-32 of the name, as Unity's; the name is remembered for the hash.</summary>
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in Encoding.UTF8.GetBytes(name))
            {
                crc ^= b;
                for (int i = 0; i < 8; i++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
                }
            }

            int hash = (int) ~crc;
            lock (Names)
            {
                Names[hash] = name;
            }

            return hash;
        }

        public void SetTrigger(string name)
        {
            SetTrigger(StringToHash(name));
        }

        /// <summary>Sets the trigger and takes its name as the current state.</summary>
        public void SetTrigger(int id)
        {
            SetValue(id, true, AnimatorControllerParameterType.Trigger);
            EnterState(id);
        }

        public void ResetTrigger(int id)
        {
            SetValue(id, false, AnimatorControllerParameterType.Trigger);
        }

        public void SetBool(int id, bool value)
        {
            SetValue(id, value, AnimatorControllerParameterType.Bool);
        }

        public bool GetBool(int id)
        {
            return _values.TryGetValue(id, out var value) && value is bool b && b;
        }

        public void SetInteger(int id, int value)
        {
            SetValue(id, value, AnimatorControllerParameterType.Int);
        }

        public int GetInteger(int id)
        {
            return _values.TryGetValue(id, out var value) && value is int i ? i : 0;
        }

        public void Play(string stateName, int layer = -1, float normalizedTime = 0f)
        {
            Play(StringToHash(stateName), layer, normalizedTime);
        }

        public void Play(int stateNameHash, int layer = -1, float normalizedTime = 0f)
        {
            EnterState(stateNameHash);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(_state, new HashSet<int>(_heardStates));
        }

        private void EnterState(int hash)
        {
            _state = hash;
            _heardStates.Add(hash);
        }

        private void SetValue(int id, object value, AnimatorControllerParameterType type)
        {
            _values[id] = value;
            if (!_parameters.ContainsKey(id))
            {
                string name;
                lock (Names)
                {
                    Names.TryGetValue(id, out name);
                }

                _parameters[id] = new AnimatorControllerParameter { name = name ?? id.ToString(), type = type };
            }
        }
    }

    public struct AnimatorStateInfo
    {
        private readonly int _state;
        private readonly HashSet<int> _heardStates;

        internal AnimatorStateInfo(int state, HashSet<int> heardStates)
        {
            _state = state;
            _heardStates = heardStates;
        }

        /// <summary>No clip plays, so a state is complete as soon as it is entered.</summary>
        public float normalizedTime
        {
            get { return 1f; }
        }

        /// <summary>
        /// True for the state last played or triggered (by its short name or "Layer.name"). A name the animator never
        /// heard of also answers true: with no controller, states reached through parameters can't be known, and a
        /// blank animator's transitions are taken to be done.
        /// </summary>
        public bool IsName(string name)
        {
            int dot = name.LastIndexOf('.');
            int hash = Animator.StringToHash(dot < 0 ? name : name.Substring(dot + 1));
            return hash == _state || _heardStates == null || !_heardStates.Contains(hash);
        }
    }

    public class AnimatorControllerParameter
    {
        public string name { get; set; }

        public AnimatorControllerParameterType type { get; set; }

        public int nameHash
        {
            get { return Animator.StringToHash(name); }
        }
    }

    public enum AnimatorControllerParameterType
    {
        Float = 1,
        Int = 3,
        Bool = 4,
        Trigger = 9
    }
}
