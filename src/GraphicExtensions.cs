/*
 * Sets just the alpha of a Graphic's color and skips the write when it already matches.
 */
using UnityEngine.UI;

public static class GraphicExtensions
{
    public static void SetAlpha(this Graphic graphic, float alpha)
    {
        var c = graphic.color;

        if (c.a == alpha)
            return;

        c.a = alpha;
        graphic.color = c;
    }
}
