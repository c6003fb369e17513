// Stand-in for Unity's legacy Animation component and its states: the states hold their values,
// nothing plays them, and a host adds a clip of a given length with AddClip.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode
    {
        Default = 0,
        Once = 1,
        Loop = 2,
        PingPong = 4,
        ClampForever = 8
    }

    public class AnimationState
    {
        public float speed = 1f;
        public float time;
        public WrapMode wrapMode;

        public string name { get; internal set; }
        public float length { get; internal set; }

        public float normalizedTime
        {
            get { return length > 0f ? time / length : 0f; }
            set { time = value * length; }
        }
    }

    public class Animation : Behaviour, IEnumerable
    {
        private readonly List<AnimationState> states = new List<AnimationState>();

        public AnimationState AddClip(string name, float length)
        {
            var state = new AnimationState { name = name, length = length };
            states.Add(state);
            return state;
        }

        public IEnumerator GetEnumerator() => states.GetEnumerator();
    }
}
