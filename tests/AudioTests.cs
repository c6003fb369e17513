/*
 * Drives MicrophoneManager, AudioProcessingUtils and the Animation extension methods inside a
 * TestWorld. Frames advance with Player.Step or TestWorld.Steps, and results are read from
 * counters, from the Microphone stub's recording state and from dialog text. The microphone tests
 * install fake devices through Microphone.SetDevices before starting, and the second one answers
 * the error dialogs with TestWorld.Click. Playing builds a playing AudioSource from interleaved
 * samples so the sample and spectrum helpers can be checked against hand-computed values.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

public class AudioTests
{
    [Fact]
    public void MicrophoneListensFromTheChosenOrDefaultDeviceAtARateItTakes()
    {
        using var world = new TestWorld();
        Microphone.SetDevices(new Microphone.Device("Desk", 8000, 16000), new Microphone.Device("Headset", 48000, 96000));
        var manager = new GameObject("Mic").AddComponent<MicrophoneManager>();
        int updates = 0, successes = 0;
        manager.OnUpdate += () => updates++;
        Action<MicrophoneManager.StartListeningError> fail = e => throw new Exception(e.ToString());

        // With a last argument of 3, listening is still off after three steps and only comes on
        // with the fourth, as the next asserts show.
        manager.StartListening("Headset", () => successes++, fail, 3);
        TestWorld.Steps(3);
        Assert.False(manager.IsListening);
        Player.Step();
        Assert.True(manager.IsListening && manager.AudioSource.isPlaying);
        Assert.Equal(1, successes);
        Assert.True(Microphone.IsRecording("Headset"));
        Assert.False(Microphone.IsRecording("Desk"));
        // Headset was given 48000 and 96000 and yields 48000, while Desk, given 8000 and 16000,
        // yields 16000 further down, so the expected rate differs per device.
        Assert.Equal(48000, manager.InputSampleRate);

        TestWorld.Steps(2);
        manager.PauseListening();
        TestWorld.Steps(2);
        manager.ResumeListening();
        Player.Step();
        // Two updates before the pause, none while paused and one after resuming make 3, so the
        // step that started listening raised no update.
        Assert.Equal(3, updates);

        manager.StopListening();
        Player.Step();
        // No update follows StopListening, and the Headset device is no longer recording.
        Assert.Equal(3, updates);
        Assert.False(Microphone.IsRecording("Headset"));

        // An unknown device name falls back to the default device, here Desk, and with a last
        // argument of 0 listening starts within two steps.
        manager.StartListening("Nowhere", () => successes++, fail, 0);
        TestWorld.Steps(2);
        Assert.Equal(2, successes);
        Assert.True(Microphone.IsRecording("Desk"));
        Assert.False(Microphone.IsRecording("Headset"));
        Assert.Equal(16000, manager.InputSampleRate);

        // A second manager can start on Headset while the first still records from Desk.
        var unheard = new GameObject("Unheard").AddComponent<MicrophoneManager>();
        unheard.StartListening("Headset", () => successes++, fail, 0);
        TestWorld.Steps(3);
        Assert.Equal(3, successes);
    }

    [Fact]
    public void MicrophoneWithoutDevicesAsksToRetryAndASilentOneTimesOut()
    {
        using var world = new TestWorld();
        Microphone.SetDevices();
        var manager = new GameObject("Mic").AddComponent<MicrophoneManager>();
        var errors = new List<MicrophoneManager.StartListeningError>();
        manager.StartListening("Desk", () => throw new Exception("started"), errors.Add, 0);
        // With no devices, a ConfirmationDialog shows the no-microphones message followed by two
        // line breaks and the try-again question.
        TestWorld.Steps(3);
        string tryAgain = "\n\n" + Language.Get("question-try-again");
        Assert.Equal(Language.Get("error-no-microphones") + tryAgain, TestWorld.TextOf("Text"));

        TestWorld.Click("Confirm");
        // Confirm retries, the same failure shows a new dialog, so after 60 steps exactly one
        // exists and no error has been reported yet.
        TestWorld.Steps(60);
        Assert.Single(UnityEngine.Object.FindObjectsOfType<ConfirmationDialog>());
        Assert.Empty(errors);
        TestWorld.Click("Cancel");
        // Only Cancel passes the error on to the failure callback.
        Assert.Equal(new[] { MicrophoneManager.StartListeningError.ErrorNoMicrophones }, errors);

        TestWorld.Steps(60);
        Microphone.SetDevices(new Microphone.Device("Desk") { deliversNothing = true });
        // The private timeout is cut to 0.05 seconds through reflection, so a device that delivers
        // nothing times out within the three steps that follow.
        typeof(MicrophoneManager).GetField("microphoneStartTimeout", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(manager, 0.05f);
        manager.StartListening("Desk", () => throw new Exception("started"), errors.Add, 0);
        TestWorld.Steps(3);
        Assert.False(manager.IsListening);
        Assert.Equal(Language.Get("error-microphone-timeout") + tryAgain, TestWorld.TextOf("Text"));
        TestWorld.Click("Cancel");
        Assert.Equal(MicrophoneManager.StartListeningError.ErrorTimeout, errors[1]);
    }

    private static AudioSource Playing(int channels, float[] interleaved)
    {
        var source = new GameObject("Source").AddComponent<AudioSource>();
        // The clip length is counted in frames per channel, so 16 interleaved stereo values give 8
        // frames.
        source.clip = AudioClip.Create("Clip", interleaved.Length / channels, channels, 8000, false);
        source.clip.SetData(interleaved, 0);
        source.Play();
        return source;
    }

    [Fact]
    public void AudioProcessingAveragesStereoChannelsAndMeasuresTheLevel()
    {
        using var world = new TestWorld();
        float[] samples = null, other = null;
        AudioProcessingUtils.CreateStereoArrays(ref samples, ref other, 8);
        var first = samples;
        // Asking again for the same length keeps the existing arrays; a different length replaces
        // both of them.
        AudioProcessingUtils.CreateStereoArrays(ref samples, ref other, 8);
        Assert.Same(first, samples);
        AudioProcessingUtils.CreateStereoArrays(ref samples, ref other, 4);
        Assert.Equal(4, samples.Length);
        Assert.Equal(4, other.Length);

        var wave = new[] { 1f, 0f, -1f, 0f, 1f, 0f, -1f, 0f };
        var mono = Playing(1, wave);
        var stereo = Playing(2, new[] { 1f, 0f, 0f, 0f, -1f, 0f, 0f, 0f, 1f, 0f, 0f, 0f, -1f, 0f, 0f, 0f });
        float[] monoSamples = new float[8], stereoSamples = new float[8], spare = new float[8];
        AudioProcessingUtils.FillSamples(mono, monoSamples, spare);
        AudioProcessingUtils.FillSamples(stereo, stereoSamples, spare);
        Assert.Equal(wave, monoSamples);
        // Each stereo frame is the mean of its two channels: (1, 0) gives 0.5, (0, 0) gives 0 and
        // (-1, 0) gives -0.5.
        Assert.Equal(new[] { 0.5f, 0f, -0.5f, 0f, 0.5f, 0f, -0.5f, 0f }, stereoSamples);

        AudioProcessingUtils.FillSpectrum(mono, monoSamples, spare, FFTWindow.Hanning);
        AudioProcessingUtils.FillSpectrum(stereo, stereoSamples, spare, FFTWindow.Hanning);
        Assert.True(monoSamples[2] > 0.1f);
        // Averaging with a silent channel halves the signal, so every stereo bin equals half the
        // mono bin to five places.
        for (int i = 0; i < 8; i++)
            Assert.Equal(monoSamples[i] / 2, stereoSamples[i], 5);

        // The squares of the wave are 1, 0, 1, 0, so their mean is 0.5 and the RMS is sqrt(0.5),
        // about 0.7071.
        Assert.Equal(Math.Sqrt(0.5), AudioProcessingUtils.CalculateRmsOfSamples(wave), 5);
        // Against a reference of 1, 20 * log10(0.7071) gives about -3.0103 decibels; all-zero
        // samples give negative infinity.
        Assert.Equal(-3.0103, AudioProcessingUtils.CalculateAmplitudeOfSamples(wave, 1f), 3);
        Assert.Equal(float.NegativeInfinity, AudioProcessingUtils.CalculateAmplitudeOfSamples(new float[8], 1f));
    }

    [Fact]
    public void AnimationExtensionsReadTheFirstStateAndTurnEveryState()
    {
        using var world = new TestWorld();
        var anim = new GameObject("Anim").AddComponent<Animation>();
        var first = anim.AddClip("Open", 2f);
        var second = anim.AddClip("Close", 4f);
        first.time = 0.5f;
        // Only the first clip's state is read: time 0.5 of length 2 gives a normalized time of
        // 0.25.
        Assert.Equal(0.25f, anim.GetNormalizedTime());
        Assert.Equal(0.5f, anim.GetTime());

        anim.SetSpeed(2f);
        // At speed 2, (2 - 0.5) / 2 = 0.75 seconds remain.
        Assert.Equal(0.75f, anim.GetSecondsToEnd());
        Assert.True(anim.IsForwards());
        Assert.False(anim.IsBackwards());
        anim.SetSpeedMultiplier(0.5f);
        // The multiplier scales the current speed of each state: 2 * 0.5 = 1.
        Assert.Equal(1f, second.speed);

        anim.SetBackwards();
        // SetBackwards negates the speeds; the second state, never advanced, is moved to its
        // length of 4, while the first keeps its time of 0.5.
        Assert.Equal(-1f, second.speed);
        Assert.Equal(4f, second.time);
        Assert.Equal(0.5f, first.time);
        // Going backwards, the time left is the current time divided by the speed's size: 0.5 / 1
        // = 0.5.
        Assert.Equal(0.5f, anim.GetSecondsToEnd());
        Assert.True(anim.IsBackwards());
        Assert.False(anim.IsForwards());
    }
}
