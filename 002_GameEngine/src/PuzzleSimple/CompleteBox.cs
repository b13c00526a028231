/*
 * A translucent box that plays a one-shot light wave across its face corners and then hides
 * itself. Each Update computes a sine-based intensity for three corners, with top-left reusing the
 * bottom-right value. It sharpens that intensity with a power of 24, brightens each corner colour
 * by it, scales each corner's alpha by it, and applies the colours to every face.
 */
using Xen;
using Microsoft.Xna.Framework;
using GameEngine;
using System;

namespace PuzzleSimple
{
    public class CompleteBox : CubeDTDrawer
    {
        public CompleteBox(Vector3 gridSize, Vector3 position)
            : base(gridSize)
        {
            AlphaEnabled = true;
            DepthTestEnabled = true; 
            // This replaces the field initializer's colour, since field initializers run before
            // the constructor body; an alpha of 89 is about 35% opacity.
            _defaultColor = Core.GraphicsEngine.ColorTheme.FancyBackColor;
            _defaultColor.A = 89;
            SetAllFacesColor(_defaultColor);
            Position = position;
            Orientation = Quaternion.Identity;
            Color c = Color.Transparent;
            SetAllFacesVertexColors(c, c, c, c);
        }

        private Color _defaultColor = new Color(0.46f, 0.48f, 0.83f, 0.35f);
        float _startTime = -1f;

        public override UpdateFrequency Update(UpdateState state)
        {
            // start the animation effectively
            if (_startTime < 0f)
            {
                // Elapsed time starts at 1.1 s, partway up the first half of the sine wave.
                _startTime = state.TotalTimeSeconds;
                _startTime = state.TotalTimeSeconds - 1.1f /*Non 'unshaded' is now unsupported so we skip it*/;
            }

            Vector4 midGray = _defaultColor.ToVector4();
            Vector4 botLeft = midGray;
            Vector4 botRight = midGray;
            Vector4 topRight = midGray;
            Vector4 topLeft = midGray;

            float bias = 0.0f; /*sufficiently low*/
            float amplitude = 0.99f; /*sufficiently low*/
            float oscillationFreq = 1.0f;
            double exponent = 24.0f /*determines spacing of waves. sufficiently high*/;

            float botLeftIntens = (bias + amplitude * (float)Math.Sin(oscillationFreq * (state.TotalTimeSeconds - _startTime)));
            float botRightIntens = (bias + amplitude * (float)Math.Sin(oscillationFreq * (state.TotalTimeSeconds - _startTime - .1f)));
            float topRightIntens = (bias + amplitude * (float)Math.Sin(oscillationFreq * (state.TotalTimeSeconds - _startTime - .25f)));

            // The high power keeps the corners faint except near the sine peak. At 1.1 s, the
            // bottom-left value 0.99·sin(1.1) ≈ 0.88 becomes about 0.05; at the peak (π/2 ≈ 1.57
            // s) it reaches 0.99^24 ≈ 0.79.
            botLeftIntens = (float)Math.Pow(botLeftIntens, exponent);
            botRightIntens = (float)Math.Pow(botRightIntens, exponent);
            topRightIntens = (float)Math.Pow(topRightIntens, exponent);


            float to100_topLeft = botRightIntens;
            float to100_topRight = topRightIntens;
            float to100_botLeft = botLeftIntens;
            float to100_botRight = botRightIntens;

            botRight += new Vector4(to100_botRight);
            topRight += new Vector4(to100_topRight);
            botLeft += new Vector4(to100_botLeft);
            topLeft += new Vector4(to100_topLeft);

            botRight.W *= to100_botRight;
            topRight.W *= to100_topRight;
            botLeft.W *= to100_botLeft;
            topLeft.W *= to100_topLeft;

            SetAllFacesVertexColors(
                new Color(botLeft),
                new Color(botRight),
                new Color(topRight),
                new Color(topLeft)
                );

            // The box hides once elapsed time passes π, where the sine returns to zero; with the
            // 1.1 s head start, that is about 2 s after the first Update.
            if (state.TotalTimeSeconds - _startTime > MathHelper.Pi)
            {
                IsVisible = false;
            }
            return base.Update(state);
        }
    }
}
