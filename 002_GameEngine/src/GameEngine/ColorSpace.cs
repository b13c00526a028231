/*
 * Converts colours between HSV and RGB. Both forms are packed in a Vector4, with alpha in W copied
 * unchanged. Input is passed by ref and the result comes back through out. In the HSV form, X is
 * hue in degrees and Y and Z are saturation and value in 0..1. RGB channels are also in 0..1.
 */
using Microsoft.Xna.Framework;
using System;
using Xen.Ex.Graphics.Content;

namespace GameEngine
{
    public static class ColorSpace
    {
        public static void HsvTorgbColor(ref Vector4 hsvaColor, out Vector4 rgbaColor)
        {
            rgbaColor = Vector4.Zero;

            float min;
            // Chroma is the spread between the largest and smallest RGB channel. The code splits
            // the hue into six 60° sectors, and h1 is the sector position.
            float chroma = hsvaColor.Y * hsvaColor.Z;
            float h1 = hsvaColor.X / 60f;
            // For example, hue 90 with s = 1 and v = 1 gives chroma 1, h1 1.5, and x = 1 - |1.5 -
            // 1| = 0.5. The h1 < 2 branch then yields (0.5, 1, 0).
            float x = (float)(chroma * (1d - Math.Abs((h1 % 2d) - 1d)));
            // A hue of 360 or more matches no branch, so all three channels receive only the grey
            // level min added below.
            if (h1 < 1f)
            {
                rgbaColor.X = chroma;
                rgbaColor.Y = x;
            }
            else if (h1 < 2)
            {
                rgbaColor.X = x;
                rgbaColor.Y = chroma;
            }
            else if (h1 < 3)
            {
                rgbaColor.Y = chroma;
                rgbaColor.Z = x;
            }
            else if (h1 < 4)
            {
                rgbaColor.Y = x;
                rgbaColor.Z = chroma;
            }
            else if (h1 < 5)
            {
                rgbaColor.X = x;
                rgbaColor.Z = chroma;
            }
            else if (h1 < 6)
            {
                rgbaColor.X = chroma;
                rgbaColor.Z = x;
            }
            
            // min is the grey part shared by every channel: v minus chroma. It lifts the sector
            // result so that the largest channel equals v.
            min = hsvaColor.Z - chroma;
            rgbaColor.X = rgbaColor.X + min;
            rgbaColor.Y = rgbaColor.Y + min;
            rgbaColor.Z = rgbaColor.Z + min;
            rgbaColor.W = hsvaColor.W;
        }

        public static void RgbColorToHsv(ref Vector4 rgbaColor, out Vector4 hsvaColor)
        {
            hsvaColor = Vector4.Zero;
            float min = Math.Min(Math.Min(rgbaColor.X, rgbaColor.Y), rgbaColor.Z);
            float max = Math.Max(Math.Max(rgbaColor.X, rgbaColor.Y), rgbaColor.Z);
            float delta = max - min;

            // A zero spread means grey. Hue and saturation then stay 0, and the divide by max
            // below is skipped, so black (max 0) never divides by zero.
            if (delta != 0f)
            {
                if (rgbaColor.X == max) 
                {
                    hsvaColor.X = (rgbaColor.Y - rgbaColor.Z) / delta;		// between yellow & magenta
                    if (hsvaColor.X < 0f)
                    {
                        // Adding 6 wraps a negative value into the last sector. For example, (1,
                        // 0, 0.5) gives -0.5, which becomes 5.5 and then 330°.
                        hsvaColor.X += 6f;
                    }
                }
                else if (rgbaColor.Y == max)
                {
                    hsvaColor.X = ((rgbaColor.Z - rgbaColor.X) / delta) + 2; // between cyan & yellow
                }
                else // rgbaColor.Z == max
                {
                    hsvaColor.X = ((rgbaColor.X - rgbaColor.Y) / delta) + 4; // between magenta & cyan
                }
                // Sector units times 60 give degrees. For example, (1, 0.5, 0) gives 0.5 × 60 =
                // 30°, s = 1, v = 1.
                hsvaColor.X *= 60;
                hsvaColor.Y = (float)delta / max; 
            }
            hsvaColor.Z = max;
            hsvaColor.W = rgbaColor.W;
        }
    }
}
