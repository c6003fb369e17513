using UnityEngine;

public static class AudioProcessingUtils
{
    //
    // Creates the arrays if the sample count is different.
    //
    public static void CreateStereoArrays<T>(ref T[] values0, ref T[] values1, int size)
    {
        // Arrays of matching length are reused, so per-frame calls allocate nothing.
        if (values0 == null || size != values0.Length)
            values0 = new T[size];
        if (values1 == null || size != values1.Length)
            values1 = new T[size];
    }


    //
    // Gets the new samples from the audio source.
    // If it is not mono, averages out the samples of each channel first
    //
    public static void FillSamples(AudioSource audioSource, float[] samples0, float[] samples1)
    {
        // The clip must be non-null, and both arrays must be the same length. With stereo, the
        // first array is overwritten with the average, e.g. 0.2 and 0.6 give 0.4. Channels beyond
        // two are ignored.
        audioSource.GetOutputData(samples0, 0);
        if (audioSource.clip.channels > 1)
        {
            audioSource.GetOutputData(samples1, 1);
            for (int i = 0; i < samples0.Length; ++i)
                samples0[i] = (samples0[i] + samples1[i]) / 2.0f;
        }
    }

    //
    // Gets the new spectrum from the audio source.
    // If it is not mono, averages out the data of each channel first
    //
    public static void FillSpectrum(AudioSource audioSource, float[] spectrum0, float[] spectrum1, FFTWindow fftWindow)
    {
        // Unity requires a power-of-two spectrum length from 64 to 8192. Channels are averaged as
        // in FillSamples.
        audioSource.GetSpectrumData(spectrum0, 0, fftWindow);
        if (audioSource.clip.channels > 1)
        {
            audioSource.GetSpectrumData(spectrum1, 1, fftWindow);
            for (int i = 0; i < spectrum0.Length; ++i)
                spectrum0[i] = (spectrum0[i] + spectrum1[i]) / 2.0f;
        }
    }

    // Input: PCM samples
    // Output: the root mean square of the samples; should not be used with frequency spectrum data
    public static float CalculateRmsOfSamples(float[] samples)
    {
        float sum = 0;
        for (int i = 0; i < samples.Length; ++i)
            sum += samples[i] * samples[i];

        // An empty array gives 0/0, which is NaN. For example, {0.5, -0.5} gives 0.5.
        return Mathf.Sqrt(sum / samples.Length);
    }

    // Input: RMS calculated by calling CalculateRmsOfSamples on samples; dbReference should be
    // 1 for PCM samples, and maximum amplitude for spectrum data in dB
    // Output: decibels, from -infinity (no wave) to 0 dB (max amplitude) - NOTE: may return values
    // higher than 0 if dbReference is lower than the original maximum amplitude what spectrum was at
    public static float CalculateAmplitudeOfSamples(float[] samples, float dbReference)
    {
        float rms = CalculateRmsOfSamples(samples);

        // Decibels = 20 * log base 10 (amplitude / reference amplitude)

        // Edge case: if the full wave is equal to zero, return negative infinity (full silence / no wave)
        if (rms == 0)
            return float.NegativeInfinity;

        // For example, rms 0.5 with reference 1 gives about -6.02 dB.
        return 20 * Mathf.Log10(rms / dbReference);
    }
}
