// Stand-in for Unity's audio: sources, clips, the mixer group and the microphone device.
// (Declared; the audio work fills it.)
using System;

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object
    {
    }
}

namespace UnityEngine
{
    public enum FFTWindow
    {
        Rectangular,
        Triangle,
        Hamming,
        Hanning,
        Blackman,
        BlackmanHarris
    }

    public class AudioClip : Object
    {
        public int channels => throw new NotImplementedException();
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public Audio.AudioMixerGroup outputAudioMixerGroup;

        public void Play() => throw new NotImplementedException();
        public void Stop() => throw new NotImplementedException();
        public void GetOutputData(float[] samples, int channel) => throw new NotImplementedException();
        public void GetSpectrumData(float[] samples, int channel, FFTWindow window) => throw new NotImplementedException();
    }

    public static class Microphone
    {
        public static string[] devices => throw new NotImplementedException();
        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency) => throw new NotImplementedException();
        public static void End(string deviceName) => throw new NotImplementedException();
        public static bool IsRecording(string deviceName) => throw new NotImplementedException();
        public static int GetPosition(string deviceName) => throw new NotImplementedException();
        public static void GetDeviceCaps(string deviceName, out int minFreq, out int maxFreq) => throw new NotImplementedException();
    }
}
