// Stand-in for Unity's legacy Animation component and its states. (Declared; the audio work fills it.)
using System;
using System.Collections;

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
        public float speed;
        public float time;
        public float normalizedTime;
        public float length;
        public WrapMode wrapMode;
    }

    public class Animation : Behaviour, IEnumerable
    {
        public IEnumerator GetEnumerator() => throw new NotImplementedException();
    }
}
