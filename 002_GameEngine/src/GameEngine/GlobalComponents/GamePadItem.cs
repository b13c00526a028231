/*
 * Draws an on-screen gamepad hint made of an optional button icon and a text label placed on one
 * side of it. ItemPosition is a fraction of the screen. The icon is placed at that fraction times
 * the screen size, while the label offset is worked out in pixels and divided by the screen size
 * before it is added. UpdateItemState sets isActive from the matching buttons, and PreDraw then
 * picks the active, enabled or disabled icon texture. The icon element exists only after
 * LoadContent, which the constructor runs synchronously before anything sizes or positions it.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Xen;
using Xen.Ex.Graphics2D;
using Xen.Input;
using Microsoft.Xna.Framework.Graphics;
using Xen.Input.State;

namespace GameEngine.GlobalComponents
{
    internal class GamePadItem : IDraw, ICullable, IContentOwner, IDisposable
    {
        private GamePadFunctions gamePadFunction;
        /// <summary>
        /// The three state textures, loaded only when an icon name was given.
        /// </summary>
        private Texture2D iconEnabled, iconDisabled, iconActive;
        private TexturedElement iconTextureElement;
        private SuperSpriteText superItemText;
        private Vector2 itemPosition;
        private string iconName;

        private GamePadItemTextPosition relativeTextPosition;

        /// <summary>
        /// Explicit values 0 to 3 choose which side of the icon SetTextPosition puts the label on.
        /// </summary>
        public enum GamePadItemTextPosition
        {
            Above=0,
            Bellow=1,
            Left=2,
            Right=3

        }

        public Vector2 TextScale
        {
            get
            {
                return (superItemText.Scale);
            }
            set
            {
                // A new scale changes the text size, so the label is placed again.
                superItemText.Scale = value;

                SetTextPosition();
            }

        }

        public Vector2 IconSize
        {
            get
            {
                return (iconTextureElement.Size);
            }
            set
            {
                // Without an icon the size is ignored, but the label is still placed again.
                if (useIcon)
                    iconTextureElement.Size = value;

                SetTextPosition();
            }
        }

        public Vector2 TextSize
        {
            get
            {
                return (superItemText.Size);
            }
        }

        public bool isVisible = true;
        public bool isEnabled = true;
        public bool isActive = false;

        /// <summary>
        /// Set only by the constructor, when a non-empty texture name is given; it decides whether
        /// icon textures are loaded, chosen, drawn and disposed.
        /// </summary>
        private bool useIcon = false;

        public GamePadItem(GamePadFunctions GamePadFunction, string ItemText, Vector2 ItemPosition, GamePadItemTextPosition TextPosition, Color TextColor, Vector2 TextScale, string buttonTextureName, Vector2 size)
        {
            this.gamePadFunction = GamePadFunction;
            this.itemPosition = ItemPosition;
            this.relativeTextPosition = TextPosition;

            if(buttonTextureName!=null && buttonTextureName.Length!= 0)
            {
                this.iconName = buttonTextureName;
                this.useIcon = true;
            }



            superItemText = new SuperSpriteText(MenuStringManager.StringProcess(ItemText), Core.GraphicsEngine.ScreenSize, Core.GameEngine.Content);
            superItemText.Color = TextColor;

            // Must run before the two property sets below, because LoadContent creates the icon
            // element they resize and SetTextPosition reads its size.
            Core.LoaderManager.SynchronousLoadContent(this, Core.GameEngine.Content);

            this.TextScale = TextScale;
            // Replaces the texture-sized icon set in LoadContent with the requested size.
            this.IconSize = size;

        }

        public virtual void UpdateItemState(ref InputState input)
        {
            // D-pad and stick functions are active while any of their four directions is down; a
            // function not listed here leaves isActive unchanged.
            switch(gamePadFunction)
            {
                case GamePadFunctions.DPad:
                    isActive = input.Buttons.DpadUp.IsDown || input.Buttons.DpadDown.IsDown || input.Buttons.DpadLeft.IsDown || input.Buttons.DpadRight.IsDown;
                    break;

                case GamePadFunctions.A:
                    isActive = input.Buttons.A.IsDown;
                    break;

                case GamePadFunctions.B:
                    isActive = input.Buttons.B.IsDown;
                    break;

                case GamePadFunctions.X:
                    isActive = input.Buttons.X.IsDown;
                    break;

                case GamePadFunctions.Y:
                    isActive = input.Buttons.Y.IsDown;
                    break;

                case GamePadFunctions.LeftShoulder:
                    isActive = input.Buttons.LeftShoulder.IsDown;
                    break;

                case GamePadFunctions.RightShoulder:
                    isActive = input.Buttons.RightShoulder.IsDown;
                    break;

                case GamePadFunctions.LeftStickClick:
                    isActive = input.Buttons.LeftStickClick.IsDown;
                    break;

                case GamePadFunctions.RightStickClick:
                    isActive = input.Buttons.RightStickClick.IsDown;
                    break;

                case GamePadFunctions.LeftTrigger:
                    isActive = input.Buttons.LeftTrigger.IsDown;
                    break;

                case GamePadFunctions.RightTrigger:
                    isActive = input.Buttons.RightTrigger.IsDown;
                    break;

                case GamePadFunctions.LeftStick:
                    isActive = input.Buttons.LeftStickUp.IsDown || input.Buttons.LeftStickDown.IsDown || input.Buttons.LeftStickLeft.IsDown || input.Buttons.LeftStickRight.IsDown;
                    break;

                case GamePadFunctions.RightStick:
                    isActive = input.Buttons.RightStickUp.IsDown || input.Buttons.RightStickDown.IsDown || input.Buttons.RightStickLeft.IsDown || input.Buttons.RightStickRight.IsDown;
                    break;

                case GamePadFunctions.Back:
                    isActive = input.Buttons.Back.IsDown;
                    break;

                case GamePadFunctions.Start:
                    isActive = input.Buttons.Start.IsDown;
                    break;
                   
            }
        }

       
        public void LoadContent(ContentState state)
        {
            Vector2 size = Vector2.Zero;
            if(useIcon)
            {
                iconActive = state.Load<Texture2D>("OverlayIcons/"+ iconName+ "_active");
                iconDisabled = state.Load<Texture2D>("OverlayIcons/"+ iconName+"_disabled");
                iconEnabled = state.Load<Texture2D>("OverlayIcons/"+ iconName+"_enabled");

                // The element starts at the active texture's pixel size; the constructor later
                // replaces this through IconSize.
                size = new Vector2(iconActive.Width, iconActive.Height);

                iconTextureElement = new TexturedElement(size);
                // Converts the fractional item position to pixels for the icon element.
                iconTextureElement.Position = itemPosition * Core.GraphicsEngine.ScreenSize;
                iconTextureElement.AlphaBlendState = Xen.Graphics.AlphaBlendState.PremodulatedAlpha;
            }

            SetTextPosition();

        }

        public void UnloadContent(ContentRegister content, DrawState state)
        {
        }
        
        private void SetTextPosition()
        {
            Vector2 pos = Vector2.Zero;
            // Without an icon the offsets are measured from a zero-sized point, so the label sits
            // directly against ItemPosition.
            Vector2 iconSize = useIcon ? iconTextureElement.Size : Vector2.Zero;

            //always get troubles with scale x and y mixed up!!!!

            switch (relativeTextPosition)
            {
                case GamePadItemTextPosition.Above:
                    pos.Y = iconSize.Y; //corrects sprite text at the same time
                    // Centers the label on the icon: a 64-pixel icon and 100-pixel text give X =
                    // 32 - 50 = -18.
                    pos.X = (iconSize.X / 2) - superItemText.Size.X / 2;
                   
                    break;

                case GamePadItemTextPosition.Bellow:
                    // Shifts by the full text height, in the opposite direction from the Above
                    // case.
                    pos.Y = -superItemText.Size.Y;
                    pos.X = (iconSize.X / 2) - superItemText.Size.X / 2;
                    break;

                case GamePadItemTextPosition.Left:
                    pos.Y = (iconSize.Y/ 2) - superItemText.Size.Y/2;
                    // Left puts the label's full width before the icon, while Right starts it at
                    // the icon's width.
                    pos.X = -superItemText.Size.X;
                    break;

                case GamePadItemTextPosition.Right:
                    pos.Y = (iconSize.Y / 2) - superItemText.Size.Y / 2;
                    pos.X = iconSize.X;
                    break;
            }

            // Turns the pixel offset back into a screen fraction: -18 pixels on a 1280-wide screen
            // becomes -0.0140625, which is then added to ItemPosition.
            pos = pos/Core.GraphicsEngine.ScreenSize;
            superItemText.Position = itemPosition + pos;
        }
        public void Dispose()
        {
            // Only icon items have textures, so only they dispose any.
            if(useIcon)
            {
                iconActive.Dispose();
                iconDisabled.Dispose();
                iconEnabled.Dispose();
            }
           
        }

        public void PreDraw(Xen.FrameState state)
        {
            if(useIcon)
            {
                // Disabled takes priority over active, so a pressed button on a disabled item
                // still shows the disabled texture.
                if (isEnabled)
                {
                    if (isActive)
                    {
                        iconTextureElement.Texture = this.iconActive;
                    }
                    else
                    {
                        iconTextureElement.Texture = this.iconEnabled;
                    }
                }
                else
                {
                    iconTextureElement.Texture = this.iconDisabled;
                }
            }

            // The text is prepared even when the item is hidden; only Draw checks isVisible.
            this.superItemText.PreDraw(state);
        }

        public void Draw(Xen.DrawState state)
        {
            if (!isVisible) return;
            if(useIcon)
            {
                iconTextureElement.Draw(state);
            }
            this.superItemText.Draw(state);
        }

        #region ICullable Members

        public bool CullTest(Xen.ICuller culler)
        {
            // Culling depends only on visibility, not on where the item is.
            return isVisible;
        }

        #endregion

      
    }
}
