/*
 * Tooltip timing and placement: the reverse animation takes half as long; mouse uses a bottom-left
 * pivot, touch a bottom-centre one shifted up 70 units.
 */
using UnityEngine;

public static class TooltipsManagerConfiguration
{
    public const float TooltipForwardAnimationDuration = 0.25f;
    public const float TooltipBackwardAnimationDuration = 0.125f;

    public static readonly Vector2 TooltipPivotForMouse = new Vector2(0.0f, 0.0f);
    public static readonly Vector2 TooltipPivotForTouch = new Vector2(0.5f, 0.0f);
    public static readonly Vector2 TooltipOffsetForTouch = new Vector2(0.0f, 70.0f);
}
