/*
 * Pixel helpers for readable textures: blend a front texture onto a background at an offset, in
 * one call or spread over frames as a coroutine, and measure the box of pixels above an alpha
 * threshold. Blending writes into the background itself and applies it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ReadBook
{
    public static class TextureUtils
    {
        /// <summary>
        /// Blends only the overlap of the two textures, moving each background pixel toward the
        /// front pixel by the front's alpha: alpha 0.25 keeps 75% background. Start 10, front width
        /// 20, background width 25 touches columns 10 to 24.
        /// </summary>
        public static Texture2D Combine(Texture2D background, Texture2D front, int startX, int startY)
        {
            for (int i = startX; i < background.width; i++)
            {
                // A negative start jumps to 0 while the front is still read at i - startX, so
                // startX -3 begins at front column 3 and the part off the left edge is dropped.
                if (i < 0)
                {
                    i = 0;
                }
                if (i >= startX + front.width)
                {
                    break;
                }
                for (int j = startY; j < background.height; j++)
                {
                    if (j < 0)
                    {
                        j = 0;
                    }
                    if (j >= startY + front.height)
                    {
                        break;
                    }
                    var col1 = background.GetPixel(i, j);
                    var col2 = front.GetPixel(i - startX, j - startY);
                    var endCol = Color.Lerp(col1, col2, col2.a / 1.0f);
                    background.SetPixel(i, j, endCol);
                }
            }
            background.Apply();
            return background;
        }

        /// <summary>
        /// Same blend, yielding one frame before a pixel once frameLoopCount pixels have been done
        /// since the last yield; 2,500 pixels at 1,000 yield twice, and 0 yields before every
        /// pixel. Apply runs only at the end.
        /// </summary>
        public static IEnumerator SyncCombine(Texture2D background, Texture2D front, int startX, int startY, int frameLoopCount)
        {
            int loopCount = 0;
            for (int i = startX; i < background.width; i++)
            {
                if (i < 0)
                {
                    i = 0;
                }
                if (i >= startX + front.width)
                {
                    break;
                }
                for (int j = startY; j < background.height; j++)
                {
                    if (j < 0)
                    {
                        j = 0;
                    }
                    if (j >= startY + front.height)
                    {
                        break;
                    }

                    if (loopCount >= frameLoopCount)
                    {
                        loopCount = 0;
                        yield return 1;
                    }
                    loopCount++;

                    var col1 = background.GetPixel(i, j);
                    var col2 = front.GetPixel(i - startX, j - startY);
                    var endCol = Color.Lerp(col1, col2, col2.a / 1.0f);
                    background.SetPixel(i, j, endCol);
                }
            }
            background.Apply();
        }

        /// <summary>
        /// Finds the smallest and largest y holding a pixel whose alpha exceeds minAlpha, then the
        /// smallest and largest x within those rows, and returns their differences.
        /// </summary>
        public static Vector2 GetOpacitySize(this Texture2D texture, float minAlpha = 0)
        {
            int left = 0;
            int right = 0;
            int top = 0;
            int bottom = 0;
            bool search = false;

            for (int y = 0; y < texture.height; y++)
            {
                for (int x = 0; x < texture.width; x++)
                {
                    if (texture.GetPixel(x, y).a > minAlpha)
                    {
                        top = y;
                        search = true;
                        break;
                    }
                }
                if (search)
                {
                    break;
                }
            }

            search = false;
            for (int y = texture.height - 1; y >= 0; y--)
            {
                for (int x = texture.width - 1; x >= 0; x--)
                {
                    if (texture.GetPixel(x, y).a > minAlpha)
                    {
                        bottom = y;
                        search = true;
                        break;
                    }
                }
                if (search)
                {
                    break;
                }
            }

            search = false;
            for (int x = 0; x < texture.width; x++)
            {
                for (int y = top; y <= bottom; y++)
                {
                    if (texture.GetPixel(x, y).a > minAlpha)
                    {
                        left = x;
                        search = true;
                        break;
                    }
                }
                if (search)
                {
                    break;
                }
            }

            search = false;
            for (int x = texture.width - 1; x >= 0; x--)
            {
                for (int y = bottom; y >= top; y--)
                {
                    if (texture.GetPixel(x, y).a > minAlpha)
                    {
                        right = x;
                        search = true;
                        break;
                    }
                }
                if (search)
                {
                    break;
                }
            }

            // Differences exclude one end: a single qualifying pixel, or none at all, gives (0,
            // 0), and columns 2 to 5 give width 3.
            return new Vector2(right - left, bottom - top);
        }
    }
}
