/*
 * Shared defaults for button sounds and tooltips: random pitch is off, the pitch range is 0.9 to
 * 1.5, and the tooltip delay is 0.5.
 */
using System;

public static class ButtonAddonsConfiguration
{
    public static Func<float> GetSoundsVolume;

    public const bool UseRandomPitchByDefault = false;
    public const float DefaultMinPitch = 0.9f;
    public const float DefaultMaxPitch = 1.5f;
    
    public const float DefaultTooltipDelay = 0.5f;
}
