/*
 * Fixed aspect-ratio limits; forcing is off, with bounds from 1.0 to 2.5.
 */
using UnityEngine;

public class AspectRatioConfiguration : MonoBehaviour
{
    public static readonly bool ForceLimitAspectRatios = false;
    public static readonly float ForcedMaxAspectRatio = 2.5f;
    public static readonly float ForcedMinAspectRatio = 1.0f;
}
