/*
 * Abstract base for HUD elements that draw a SuperSpriteText and keep a list of text effects.
 * Drawing is gated by hudState: PreDraw and Draw forward to the sprite and the base class only
 * while the state is Starting, Playing or Ending, so Paused and Done hide the component. Start,
 * End, Done and Pause are the only methods that change the state. Helper members turn the
 * ScreenLocation and SizeEnum values into pixel positions and scale factors, based on the current
 * screen size.
 */
using System.Collections.Generic;
using Xen;
using Xen.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework;
using Xen.Ex.Graphics2D;
using Xen.Camera;
using GameEngine.HUD;

namespace GameEngine
{
    public abstract class OldHudComponent : GameObjectDrawable
    {
        public HudState hudState;
        public SuperSpriteText superSprite;
        public List<HudEffectText> listEffects;

        /// <summary>
        /// This is read from the graphics engine on every access, so the value follows resolution
        /// changes.
        /// </summary>
        public float ScreenHeight
        {
            get
            {
                return Core.GraphicsEngine.ScreenSize.Y;
            }
        }
        public float ScreenWidth
        {
            get
            {
                return Core.GraphicsEngine.ScreenSize.X;
            }
        }
        public Vector2 ScreenMinimumPadding
        {
            get
            {
                // A fixed 10 pixels, whatever the resolution.
                return new Vector2(10, 10);
            }
        }
        public Vector2 ScreenMediumPadding
        {
            get
            {
                // Twenty percent of each screen dimension. For example, 1280x720 gives (256, 144).
                return ScreenSize * 0.2f;
            }
        }

        public Vector2 ScreenSize
        {
            get
            {
                return new Vector2(ScreenWidth, ScreenHeight);
            }
        }
        public Vector2 ScreenCenter
        {
            get
            {
                return new Vector2(ScreenWidth / 2, ScreenHeight / 2);
            }
        }
        public bool useEffects = true;
        public bool useResetSpriteParameters = true;

        public OldHudComponent()
        {
            // A new component starts in the Starting state, so it draws immediately.
            hudState = HudState.Starting;

            listEffects = new List<HudEffectText>();

            // The sprite starts with empty text, laid out against the screen size at construction
            // time.
            superSprite = new SuperSpriteText("", Core.GraphicsEngine.ScreenSize, Core.GameEngine.Content);
        }

       

        public override UpdateFrequency Update(UpdateState updateState)
        {
            return base.Update(updateState);
        }

        public override void PreDraw(FrameState state)
        {
            // The effects list and the sprite's PreDraw are skipped entirely while the component
            // is Paused or Done.
            if (hudState == HudState.Starting ||
                hudState == HudState.Playing ||
                hudState == HudState.Ending)
            {
                if (useEffects)
                {
                    foreach (HudEffectText current in listEffects)
                    {
                    }
                }

                superSprite.PreDraw(state);
                base.PreDraw(state);
            }
        }

        public override void Draw(DrawState drawState)
        {
            // The same state gate as PreDraw, so a component that is not prepared is never drawn.
            if (hudState == HudState.Starting ||
                hudState == HudState.Playing ||
                hudState == HudState.Ending)
            {
                superSprite.Draw(drawState);
                base.Draw(drawState);   
            }
        }

        /// <summary>
        /// Splits a ScreenLocation into a vertical index (value divided by the number of vertical
        /// positions) and a horizontal index (value modulo the number of horizontal positions),
        /// which treats ScreenLocation as a row-major grid. If each axis had five values numbered 0
        /// to 4 in the order of the cases, value 7 would give Near_Top and Center. Edge positions
        /// are inset by the 10-pixel padding. On a 720-pixel-high screen the Y values are 10, 144,
        /// 360, 576 and 710. An index matching no case leaves that coordinate at 0.
        /// </summary>
        public Vector2 getScreenSafeLocation(ScreenLocation location)
        {
            Vector2 returnLocation = Vector2.Zero;
            int int_location = ((int)location);
            int int_vertical = int_location / ((int)ScreenLocationVertical.Bottom + 1);
            int int_horizontal = int_location % ((int)ScreenLocationHorizontal.Right + 1);

            switch (int_vertical)
            {
                case ((int)ScreenLocationVertical.Top):
                    returnLocation.Y = ScreenMinimumPadding.Y;
                    break;
                case ((int)ScreenLocationVertical.Near_Top):
                    returnLocation.Y = ScreenMediumPadding.Y;
                    break;
                case ((int)ScreenLocationVertical.Center):
                    returnLocation.Y = ScreenCenter.Y;
                    break;
                case ((int)ScreenLocationVertical.Near_Bottom):
                    returnLocation.Y = ScreenHeight - ScreenMediumPadding.Y;
                    break;
                case ((int)ScreenLocationVertical.Bottom):
                    returnLocation.Y = ScreenHeight - ScreenMinimumPadding.Y;
                    break;
            }

            switch (int_horizontal)
            {
                case ((int)ScreenLocationHorizontal.Left):
                    returnLocation.X = ScreenMinimumPadding.X;
                    break;
                case ((int)ScreenLocationHorizontal.Near_Left):
                    returnLocation.X = ScreenMediumPadding.X;
                    break;
                case ((int)ScreenLocationHorizontal.Center):
                    returnLocation.X = ScreenCenter.X;
                    break;
                case ((int)ScreenLocationHorizontal.Near_Right):
                    returnLocation.X = ScreenWidth - ScreenMediumPadding.X;
                    break;
                case ((int)ScreenLocationHorizontal.Right):
                    returnLocation.X = ScreenWidth - ScreenMinimumPadding.X;
                    break;
            }

            return returnLocation;
        }

        /// <summary>
        /// Uses the same grid decoding as getScreenSafeLocation, but Top, Bottom, Left and Right
        /// sit exactly on the screen edges, with no 10-pixel inset.
        /// </summary>
        public Vector2 getScreenUnSafeLocation(ScreenLocation location)
        {
            Vector2 returnLocation = Vector2.Zero;
            int int_location = ((int)location);
            int int_vertical = int_location / ((int)ScreenLocationVertical.Bottom + 1);
            int int_horizontal = int_location % ((int)ScreenLocationHorizontal.Right + 1);

            switch (int_vertical)
            {
                case ((int)ScreenLocationVertical.Top):
                    returnLocation.Y = 0;
                    break;
                case ((int)ScreenLocationVertical.Near_Top):
                    returnLocation.Y = ScreenMediumPadding.Y;
                    break;
                case ((int)ScreenLocationVertical.Center):
                    returnLocation.Y = ScreenCenter.Y;
                    break;
                case ((int)ScreenLocationVertical.Near_Bottom):
                    returnLocation.Y = ScreenHeight - ScreenMediumPadding.Y;
                    break;
                case ((int)ScreenLocationVertical.Bottom):
                    returnLocation.Y = ScreenHeight;
                    break;
            }

            switch (int_horizontal)
            {
                case ((int)ScreenLocationHorizontal.Left):
                    returnLocation.X = 0;
                    break;
                case ((int)ScreenLocationHorizontal.Near_Left):
                    returnLocation.X = ScreenMediumPadding.X;
                    break;
                case ((int)ScreenLocationHorizontal.Center):
                    returnLocation.X = ScreenCenter.X;
                    break;
                case ((int)ScreenLocationHorizontal.Near_Right):
                    returnLocation.X = ScreenWidth - ScreenMediumPadding.X;
                    break;
                case ((int)ScreenLocationHorizontal.Right):
                    returnLocation.X = ScreenWidth;
                    break;
            }

            return returnLocation;
        }

        /// <summary>
        /// Values not listed fall back to a factor of 1, the same as Medium.
        /// </summary>
        public float getSizeFactor(SizeEnum size)
        {
            float returnFactor = 1;
            switch (size)
            {
                case SizeEnum.Tiny:
                    returnFactor = 0.2f;
                    break;
                case SizeEnum.Small:
                    returnFactor = 0.5f;
                    break;
                case SizeEnum.Medium:
                    returnFactor = 1f;
                    break;
                case SizeEnum.Large:
                    returnFactor = 2f;
                    break;
                case SizeEnum.Huge:
                    returnFactor = 5f;
                    break;
            }

            return returnFactor;
        }

        /// <summary>
        /// Start, End, Done and Pause only set hudState. Done and Paused stop PreDraw and Draw from
        /// doing anything.
        /// </summary>
        public void Start()
        {
            this.hudState = HudState.Starting;
        }

        public void End()
        {
            this.hudState = HudState.Ending;
        }

        public void Done()
        {
            this.hudState = HudState.Done;
        }

        public void Pause()
        {
            this.hudState = HudState.Paused;
        }


        /// <summary>
        /// Effects are only ever appended, and PreDraw walks them only when useEffects is true.
        /// </summary>
        public void addEffect(HudEffectText effect)
        {
            this.listEffects.Add(effect);
        }

        /// <summary>
        /// Puts the sprite back at the origin with no rotation, unit scale and black colour.
        /// </summary>
        public void resetSpriteParameters()
        {
            this.superSprite.Position = Vector2.Zero;
            this.superSprite.Rotation = 0;
            this.superSprite.Scale = Vector2.One;
            this.superSprite.Color = Color.Black;
        }
    }
}
