/*
 * Draws one texture as a 2D screen element through a ShaderElement with its own TextureAdv_shader.
 * Position, scale, colour and alpha write straight into that element or shader. The size is either
 * given by the caller or derived from the texture's pixel size divided by the screen size. The
 * texture comes from the graphics engine's cache when present, otherwise it is loaded
 * synchronously through LoadContent. Either way, ProcessContent finalizes the size and blending.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xen;
using Xen.Graphics;
using GameEngine.Shaders;
using Xen.Ex.Graphics2D;

namespace GameEngine
{
    public class TextureAdv : GameObjectDrawable
    {
        ShaderElement backGround;

        TextureAdv_shader shader;

        string imageName;

        float alphaTransparency;
        /// <summary>
        /// The setter pushes the value to the shader immediately; the getter returns the cached
        /// field.
        /// </summary>
        public float AlphaTransparency 
        {
            get 
            {
                return alphaTransparency;
            }
            set 
            {
                alphaTransparency = value;
                shader.Alpha = value;
            }
        }

        Vector4 baseColor;
        public Vector4 BaseColor
        {
            get
            {
                return baseColor;
            }
            set
            {
                baseColor = value;
                shader.MainColor = value;

            }
        }

        public AnchorPoint anchorPoint;

        /// <summary>
        /// The setter copies the value into the element; ProcessContent copies it again if it
        /// replaces the element.
        /// </summary>
        Vector2 position;   // Centre position of the object on screen
        public Vector2 Position
        {
            get
            {
                return position;
            }
            set
            {
                position = value;
                backGround.Position = value;
            }
        }

        Vector2 scale;
        /// <summary>
        /// Size is Scale times the unscaled size. For example, a 256x128 texture on a 1280x720
        /// screen has an unscaled size of (0.2, 0.178), and Scale 2 gives (0.4, 0.356).
        /// ProcessContent builds its element with the unscaled size, so Scale is assigned after
        /// construction.
        /// </summary>
        public Vector2 Scale
        {
            get
            {
                return scale;
            }
            set
            {
                scale = value;
                backGround.Size = scale * unscaledSize;
            }
        }

        /// <summary>
        /// Gets the current size of the object on screen
        /// </summary>
        public Vector2 Size
        {
            get
            {
                return backGround.Size;
            }
        }

        public Vector2 SizeUnscaled
        {
            get
            {
                return unscaledSize;
            }
        }


        /// <summary>
        /// Whether to use the texture's real size
        /// </summary>
        bool useContentTextureSize;


        /// <summary>
        /// The real size of the texture image being used
        /// </summary>
        protected Vector2 unscaledSize;

        /// <summary>
        /// Overloads without a size pass Vector2.One and true, so ProcessContent replaces the size
        /// with the texture-derived one. Overloads with a size pass false and keep it.
        /// </summary>
        public TextureAdv(string textureFile) : this(textureFile, Vector2.Zero, AnchorPoint.BottomLeft, Color.White.ToVector4(), Vector2.One, true) { }

        public TextureAdv(string textureFile, Vector2 position, AnchorPoint anchor) : this(textureFile, position, anchor, Color.White.ToVector4(), Vector2.One, true) { }

        public TextureAdv(string textureFile, Vector2 position, AnchorPoint anchor, Vector4 color) : this(textureFile, position, anchor, color, Vector2.One, true) { }

        public TextureAdv(string textureFile, Vector2 position, AnchorPoint anchor, Vector2 size) : this(textureFile, position, anchor, Color.White.ToVector4(), size, false) { }

        public TextureAdv(string textureFile, Vector2 position, AnchorPoint anchor, Vector4 color, Vector2 size) : this(textureFile, position, anchor, color, size, false) { }

        /// <summary>
        /// The shader and element are created before the property setters run, because those
        /// setters write into them. Position is set before ProcessContent, which copies it onto a
        /// replaced element.
        /// </summary>
        private TextureAdv(string textureFile, Vector2 position, AnchorPoint anchor, Vector4 color, Vector2 size, bool useDefaultTextureSize)
        {
            this.useContentTextureSize = useDefaultTextureSize;
            this.unscaledSize = size;

            this.shader = new TextureAdv_shader();

            this.backGround = new ShaderElement(shader, size, true);

            this.anchorPoint = anchor;

            imageName = textureFile;
            Position = position;

            BaseColor = color;

            AlphaTransparency = 1.0f;

            // A cached texture is used directly. Otherwise synchronous loading calls LoadContent,
            // which loads the texture by name and then runs ProcessContent.
            Texture2D texture = Core.GraphicsEngine.GetTexture(imageName);
            if (texture == null)
            {
                Core.LoaderManager.SynchronousLoadContent(this, Core.GameEngine.Content);
            }
            else
            {
                shader.DisplayTexture = texture;
                ProcessContent();
            }
        }

        public override void LoadContent(ContentState state)
        {
            shader.DisplayTexture = state.Load<Texture2D>(imageName);
            ProcessContent();
            base.LoadContent(state);
        }

        /// <summary>
        /// Only when the texture's own size is used: the unscaled size becomes pixel size divided
        /// by ScreenSize, and a new element is built with it and given the current position.
        /// Premodulated alpha blending is set in both cases.
        /// </summary>
        private void ProcessContent()
        {
            if (this.useContentTextureSize)
            {
                this.unscaledSize = new Vector2((float)shader.DisplayTexture.Width, (float)shader.DisplayTexture.Height) / 
                    Core.GraphicsEngine.ScreenSize;
                backGround = new ShaderElement(shader, this.unscaledSize, true);
                backGround.Position = position;
            }

            backGround.AlphaBlendState = AlphaBlendState.PremodulatedAlpha;
        }


        /// <summary>
        /// Only clears the shader's texture reference.
        /// </summary>
        public override void Dispose()
        {
            shader.DisplayTexture = null;
        }

        public override void Draw(DrawState state)
        {
            backGround.Draw(state);

            base.Draw(state);
        }
    }
}
