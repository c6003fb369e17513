// Stand-in for Unity's audio: clips that hold samples, a source that plays a clip and reads back
// its output and spectrum, the mixer group, and the microphone as devices that the host sets.
using System;
using System.Linq;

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
        private float[] data;

        public int channels { get; private set; }
        public int frequency { get; private set; }
        public int samples { get; private set; }
        public float length => (float)samples / frequency;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, data = new float[lengthSamples * channels] };
        }

        /// <summary>
        /// Writes interleaved samples from the frame offsetSamples on.
        /// </summary>
        public bool SetData(float[] data, int offsetSamples)
        {
            Array.Copy(data, 0, this.data, offsetSamples * channels, data.Length);
            return true;
        }

        internal float Sample(int frame, int channel)
        {
            return data[frame * channels + channel];
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public Audio.AudioMixerGroup outputAudioMixerGroup;

        public bool isPlaying { get; private set; }

        /// <summary>
        /// isPlaying stays true until Stop, even for a clip that is not looped; in Unity it turns
        /// false once a non-looping clip reaches its end.
        /// </summary>
        public void Play()
        {
            isPlaying = clip != null;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        /// <summary>
        /// The samples.Length frames of one channel that end at the recording position of a clip that
        /// a microphone records into; for any other clip, the first samples.Length frames. Silence
        /// while nothing plays.
        /// </summary>
        public void GetOutputData(float[] samples, int channel)
        {
            Array.Clear(samples, 0, samples.Length);
            if (clip == null || !isPlaying)
                return;
            int end = Microphone.RecordingPosition(clip) ?? samples.Length;
            for (int i = 0; i < samples.Length; i++)
            {
                int frame = end - samples.Length + i;
                if (loop)
                    frame = (frame % clip.samples + clip.samples) % clip.samples;
                if (frame >= 0 && frame < clip.samples)
                    samples[i] = clip.Sample(frame, channel);
            }
        }

        /// <summary>
        /// The magnitudes of the DFT of the windowed output data, one bin per element of samples.
        /// </summary>
        public void GetSpectrumData(float[] samples, int channel, FFTWindow window)
        {
            // Any array length is taken and a direct DFT is run over it; Unity instead requires a
            // power of two from 64 to 8192.
            int n = samples.Length;
            var input = new float[n];
            GetOutputData(input, channel);
            for (int bin = 0; bin < n; bin++)
            {
                double re = 0;
                double im = 0;
                for (int k = 0; k < n; k++)
                {
                    double value = input[k] * Weight(window, k, n);
                    double angle = -2 * Math.PI * bin * k / n;
                    re += value * Math.Cos(angle);
                    im += value * Math.Sin(angle);
                }
                samples[bin] = (float)(Math.Sqrt(re * re + im * im) / n);
            }
        }

        private static double Weight(FFTWindow window, int k, int n)
        {
            double x = 2 * Math.PI * k / (n - 1);
            switch (window)
            {
                case FFTWindow.Triangle: return 1 - Math.Abs(2.0 * k / (n - 1) - 1);
                case FFTWindow.Hamming: return 0.54 - 0.46 * Math.Cos(x);
                case FFTWindow.Hanning: return 0.5 - 0.5 * Math.Cos(x);
                case FFTWindow.Blackman: return 0.42 - 0.5 * Math.Cos(x) + 0.08 * Math.Cos(2 * x);
                case FFTWindow.BlackmanHarris: return 0.35875 - 0.48829 * Math.Cos(x) + 0.14128 * Math.Cos(2 * x) - 0.01168 * Math.Cos(3 * x);
                default: return 1;
            }
        }
    }

    /// <summary>
    /// The host sets the devices with SetDevices. A null or unknown device name means the first device.
    /// </summary>
    public static class Microphone
    {
        public sealed class Device
        {
            public readonly string name;
            public readonly int minFrequency;
            public readonly int maxFrequency;
            /// <summary>
            /// A device that delivers nothing stays at position 0 while it records.
            /// </summary>
            public bool deliversNothing;
            internal AudioClip clip;
            internal bool loop;
            internal float startTime;

            /// <summary>
            /// Frequencies of 0 and 0 mean any rate.
            /// </summary>
            public Device(string name, int minFrequency = 0, int maxFrequency = 0)
            {
                this.name = name;
                this.minFrequency = minFrequency;
                this.maxFrequency = maxFrequency;
            }
        }

        private static Device[] known = new Device[0];

        public static string[] devices => known.Select(d => d.name).ToArray();

        public static void SetDevices(params Device[] devices)
        {
            known = devices;
        }

        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
        {
            var device = Find(deviceName);
            if (device == null)
                return null;
            device.clip = AudioClip.Create("Microphone", lengthSec * frequency, 1, frequency, false);
            device.loop = loop;
            device.startTime = Time.realtimeSinceStartup;
            return device.clip;
        }

        public static void End(string deviceName)
        {
            var device = Find(deviceName);
            if (device != null)
                device.clip = null;
        }

        public static bool IsRecording(string deviceName)
        {
            return Find(deviceName)?.clip != null;
        }

        public static int GetPosition(string deviceName)
        {
            var device = Find(deviceName);
            return device == null ? 0 : Position(device);
        }

        public static void GetDeviceCaps(string deviceName, out int minFreq, out int maxFreq)
        {
            var device = Find(deviceName);
            minFreq = device?.minFrequency ?? 0;
            maxFreq = device?.maxFrequency ?? 0;
        }

        internal static int? RecordingPosition(AudioClip clip)
        {
            var device = known.FirstOrDefault(d => ReferenceEquals(d.clip, clip));
            return device == null ? (int?)null : Position(device);
        }

        private static Device Find(string deviceName)
        {
            return known.FirstOrDefault(d => d.name == deviceName) ?? known.FirstOrDefault();
        }

        private static int Position(Device device)
        {
            if (device.clip == null || device.deliversNothing)
                return 0;
            long frames = (long)((Time.realtimeSinceStartup - device.startTime) * device.clip.frequency);
            return (int)(device.loop ? frames % device.clip.samples : Math.Min(frames, device.clip.samples));
        }
    }
}
