/*
 * Holds the shared look of the menus (font, entry background, colours and scales) and plugs the
 * menu manager into the engine's draw list. The constructor picks colours for the current
 * resolution and loads content at once. Initialize must then be called to record the screen size
 * and register for drawing. Each frame, PreDraw and Draw pass straight through to
 * Core.MenuManager, while CullTest returns Visible so nothing is drawn while the menus are hidden.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xen;
using Xen.Graphics;
using Xen.Input;

namespace GameEngine
{
    public class MenuGraphics : IContentOwner, IUpdate, IDraw, ICullable
    {
        public Vector2 MenuResolution = new Vector2();
        public bool Visible = false;
        public SpriteFont spriteFont;
        public Texture2D backgroundSpriteTexture;
        
        public Color TitleColor { get { return titleColor; } }
        public Color TextColor { get { return textColor; } }
        public Color SelectedTextColor { get { return selectedTextColor; } }
        public Color DisabledTextColor { get { return disabledTextColor; } }
        
        private Color titleColor;
        private Color textColor;
        private Color selectedTextColor;
        private Color disabledTextColor;

        public float TitleScale = 1.0f;
        public float TextScale = 1.0f;
        public float SelectedTextScale = 1.0f;
        /// <summary>
        /// ToRadians(360) plus TwoPi is 4π, which is two full turns, so the net angle looks the
        /// same as no rotation.
        /// </summary>
        public float SelectedTextRotation = MathHelper.ToRadians(360) + MathHelper.TwoPi;

        public string spacing = " ";
        private List<MenuScreen> ScreenList { get { return Core.MenuManager.ScreenList; } }

        public MenuGraphics()
        {
            textColor = Core.GraphicsEngine.IsLowResolution ? Color.DarkSlateGray : Color.Gray;
            // Scales all four channels, alpha included, by one half: Gray (128,128,128,255)
            // becomes about (64,64,64,128).
            disabledTextColor = new Color(textColor.ToVector4() * 0.5f);
            selectedTextColor = Core.GraphicsEngine.IsLowResolution ? Color.Black : Color.White;
            titleColor = selectedTextColor;

            TitleScale = 1.0f;
            TextScale = 1.0f;
            SelectedTextScale = 1.0f;

            // Loads the font and background texture before the constructor returns, so both are
            // ready before Initialize runs.
            Core.LoaderManager.SynchronousLoadContent(this, Core.GameEngine.Content);

        }

        public void Initialize()
        {
            MenuResolution = Core.GraphicsEngine.ScreenSize;
            Core.GameEngine.DrawTargetScreen.Add(this);
        }

        public void LoadContent(ContentState state)
        {
            if (Core.GraphicsEngine.IsLowResolution)
            {
                spriteFont = state.Load<SpriteFont>("Fonts/Textured/fjordLowRes");
            }
            else
            {
                spriteFont = state.Load<SpriteFont>("Fonts/Textured/fjord3");
            }
            // Characters missing from the font are drawn as a space instead of failing.
            spriteFont.DefaultCharacter = ' ';

            backgroundSpriteTexture = state.Load<Texture2D>("Menus/menuEntryBackground");
        }
        public void UnloadContent(ContentRegister content, DrawState state)
        {
        }

        public UpdateFrequency Update(UpdateState state)
        {
            // Nothing is updated here; the return value only sets how often the engine calls back.
            return UpdateFrequency.HalfUpdate30hz;
        }       

        public void PreDraw(FrameState state)
        {
            if (Visible)
            {
                Core.MenuManager.PreDraw(state);
            }
        }

        public void Draw(DrawState state)
        {
            Core.MenuManager.Draw(state);
        }

        public bool CullTest(ICuller culler)
        {
            return Visible; 
        }
    }
}
