/*
 * Adds two scanline flood fills to Texture2D. Each reads all pixels into an array, then repeatedly
 * takes a seed point from a queue and paints along its row, first right and then left, until a
 * stopping pixel. Along the way it queues the rows above and below wherever they can still be
 * filled. The changed array is written back with SetPixels; uploading it with Apply is left to the
 * caller.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public static class TextureExtension
{
    /// <summary>
    /// The int constructor casts to short, so coordinates must stay within 0..32767.
    /// </summary>
    public struct Point
    {
        public short x;
        public short y;

        public Point(short aX, short aY)
        {
            x = aX;
            y = aY;
        }
        public Point(int aX, int aY)
            : this((short)aX, (short)aY)
        {
        }
    }

    /// <summary>
    /// Fills the 4-connected area that has the seed pixel's colour. Pixels are addressed as x + y *
    /// w, so (1, 2) in a 4-wide texture is index 9. A pixel stops the scan if it differs from the
    /// seed colour or already has the fill colour. A seed already in the fill colour therefore
    /// changes nothing, and the loop ends.
    /// </summary>
    public static void FloodFillArea(this Texture2D aTex, int aX, int aY, Color aFillColor)
    {
        int w = aTex.width;
        int h = aTex.height;
        Color[] c = aTex.GetPixels();
        Color t = c[aX + aY * w];

        var p = new Queue<Point>();
        p.Enqueue(new Point(aX, aY));
        while (p.Count > 0)
        {
            var n = p.Dequeue();
            for (int x = n.x; x < w; x++)
            {
                Color col = c[x + n.y * w];
                if (col != t || col == aFillColor) break;
                c[x + n.y * w] = aFillColor;
                // A neighbour is queued only if it still holds the target colour. The same pixel
                // may be queued more than once, but the stop check on the next scan keeps it from
                // being repainted.
                if (n.y + 1 < h)
                {
                    col = c[x + n.y * w + w];
                    if (col == t && col != aFillColor)
                        p.Enqueue(new Point(x, n.y + 1));
                }
                if (n.y - 1 >= 0)
                {
                    col = c[x + n.y * w - w];
                    if (col == t && col != aFillColor)
                        p.Enqueue(new Point(x, n.y - 1));
                }
            }
            for (int x = n.x - 1; x >= 0; x--)
            {
                Color col = c[x + n.y * w];
                if (col != t || col == aFillColor) break;
                c[x + n.y * w] = aFillColor;
                if (n.y + 1 < h)
                {
                    col = c[x + n.y * w + w];
                    if (col == t && col != aFillColor)
                        p.Enqueue(new Point(x, n.y + 1));
                }
                if (n.y - 1 >= 0)
                {
                    col = c[x + n.y * w - w];
                    if (col == t && col != aFillColor)
                        p.Enqueue(new Point(x, n.y - 1));
                }
            }
        }
        aTex.SetPixels(c);
    }

    /// <summary>
    /// Fills everything reachable from the seed up to pixels of the border colour, whatever their
    /// other colours. The byte array marks visited pixels, so filling ends even when the fill
    /// colour already appears inside the region.
    /// </summary>
    public static void FloodFillBorder(this Texture2D aTex, int aX, int aY, Color aFillColor, Color aBorderColor)
    {
        int w = aTex.width;
        int h = aTex.height;
        Color[] c = aTex.GetPixels();
        byte[] p = new byte[c.Length];
        Color bc = aBorderColor;
        var q = new Queue<Point>();
        q.Enqueue(new Point(aX, aY));
        while (q.Count > 0)
        {
            var n = q.Dequeue();
            for (int x = n.x; x < w; x++)
            {
                if (p[x + n.y * w] > 0 || c[x + n.y * w] == bc) break;
                c[x + n.y * w] = aFillColor;
                p[x + n.y * w] = 1;
                if (n.y + 1 < h && p[x + n.y * w + w] == 0 && c[x + n.y * w + w] != bc)
                    q.Enqueue(new Point(x, n.y + 1));
                if (n.y - 1 >= 0 && p[x + n.y * w - w] == 0 && c[x + n.y * w - w] != bc)
                    q.Enqueue(new Point(x, n.y - 1));
            }
            for (int x = n.x - 1; x >= 0; x--)
            {
                if (p[x + n.y * w] > 0 || c[x + n.y * w] == bc) break;
                c[x + n.y * w] = aFillColor;
                p[x + n.y * w] = 1;
                if (n.y + 1 < h && p[x + n.y * w + w] == 0 && c[x + n.y * w + w] != bc)
                    q.Enqueue(new Point(x, n.y + 1));
                if (n.y - 1 >= 0 && p[x + n.y * w - w] == 0 && c[x + n.y * w - w] != bc)
                    q.Enqueue(new Point(x, n.y - 1));
            }
        }
        aTex.SetPixels(c);
    }
}
