using System.Linq;
using UnityEngine;

/// <summary>
/// Most of these methods act on states in enumeration order. The getters read only the first state.
/// </summary>
public static class AnimationExtensions
{
    /// <summary>
    /// Gets the first AnimationState in the Animation Component.
    /// </summary>
    public static AnimationState GetAnimationState(this Animation anim)
    {
        foreach (AnimationState state in anim)
            return state;

        return null;
    }

    /// <summary>
    /// Gets the normalized time of the first animation in the Animation Component.
    /// </summary>
    public static float GetNormalizedTime(this Animation anim)
    {
        foreach (AnimationState state in anim)
            return state.normalizedTime;

        return 0f;
    }

    /// <summary>
    /// Gets the seconds since the animation have started.
    /// </summary>
    public static float GetTime(this Animation anim)
    {
        foreach (AnimationState state in anim)
            return state.time;

        return 0f;
    }

    /// <summary>
    /// Get the seconds left until the animation reaches either the beginning or the end.
    /// </summary>
    public static float GetSecondsToEnd(this Animation anim)
    {
        foreach (AnimationState state in anim)
        {
            // Forward mode
            if (state.speed > 0f)
                return (state.length - state.time) / state.speed;

            // Backward mode
            if (state.speed < 0f)
                return -1 * (state.time / state.speed);
        }

        // Returned when there are no states, or when the first state has speed 0.
        return float.PositiveInfinity;
    }

    /// <summary>
    /// Sets the speed of all animations in the Animation component.
    /// </summary>
    public static void SetSpeed(this Animation anim, float speed)
    {
        foreach (AnimationState state in anim)
            state.speed = speed;
    }

    /// <summary>
    /// Multiplies the speed of all animations in the Animation component.
    /// </summary>
    public static void SetSpeedMultiplier(this Animation anim, float mult)
    {
        foreach (AnimationState state in anim)
            state.speed *= mult;
    }

    public static void SetBackwards(this Animation anim)
    {
        foreach (AnimationState state in anim)
        {
            if (state.speed > 0f)
                state.speed = -state.speed;

            //Change animation playback mode from forwards to backwards
            if (state.normalizedTime == 0f)
                state.normalizedTime = 1f;
        }
    }

    public static void SetForwards(this Animation anim)
    {
        foreach (AnimationState state in anim)
        {
            if (state.speed < 0f)
                state.speed = -state.speed;
        }
    }

    public static void SetAtEnd(this Animation anim)
    {
        anim.SetNormalizedTime(1f);
    }

    public static void SetAtBeginning(this Animation anim)
    {
        anim.SetNormalizedTime(0f);
    }

    public static void SetNormalizedTime(this Animation anim, float normalizedTime)
    {
        foreach (AnimationState state in anim)
            state.normalizedTime = normalizedTime;
    }

    public static void SetTime(this Animation anim, float time)
    {
        foreach (AnimationState state in anim)
            state.time = time;
    }

    public static void SetWrapMode(this Animation anim, WrapMode wrapMode)
    {
        foreach (AnimationState state in anim)
            state.wrapMode = wrapMode;
    }

    public static bool IsForwards(this Animation anim)
    {
        // An empty component returns true here and in IsBackwards. A state with speed 0 counts as
        // both forward and backward.
        return anim.Cast<AnimationState>().All(state => state.speed >= 0f);
    }

    public static bool IsBackwards(this Animation anim)
    {
        return anim.Cast<AnimationState>().All(state => state.speed <= 0f);
    }
}
