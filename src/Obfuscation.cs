using System;

/// <summary>
/// The save file's encoding. Each char is XORed with only the low 10 bits of a key char, which keeps
/// it in its class (non-surrogate, high or low surrogate), so the result is valid text wherever the
/// input was, and a UTF-8 file holds it.
/// </summary>
public static class Obfuscation
{
    private const int KeyBits = 0x3FF;
    private const int MinImprovedLength = 32;

    /// <summary>
    /// Undoes itself with the same key.
    /// </summary>
    public static string Xor(string data, string key)
    {
        var result = new char[data.Length];
        for (int i = 0; i < data.Length; i++)
            result[i] = (char)(data[i] ^ (key[i % key.Length] & KeyBits));
        return new string(result);
    }

    /// <summary>
    /// Stretches and mixes the key with the seed into a working key of at least 32 chars, every one
    /// of which changes the char it is XORed with.
    /// </summary>
    public static string ImproveString(string key, int seed)
    {
        var improved = new char[Math.Max(key.Length, MinImprovedLength)];
        uint state = (uint)seed;
        for (int i = 0; i < 2 * improved.Length; i++)
        {
            state = (state ^ (key.Length > 0 ? key[i % key.Length] : 0u)) * 16777619u;
            state ^= state >> 15;
            improved[i % improved.Length] = (char)(1 + state % KeyBits);
        }
        return new string(improved);
    }
}
