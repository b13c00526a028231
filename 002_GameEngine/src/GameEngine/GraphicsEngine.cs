/*
 * Sets up and owns the game's rendering. A static hook configures the device manager before the
 * device exists, and the constructor reads back the buffer size that resulted. Initialize builds
 * the game camera, registers with the screen draw target and creates three texture helpers queued
 * for a one-off pre-draw, then loads content synchronously. LoadContent fetches placeholder
 * textures, fills a path-keyed overlay icon cache and loads the helpers' content and two curves.
 * Each frame Update advances the color theme, while PreDraw and Draw forward to the game world and
 * HUD, gated by Visible.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xen;
using Xen.Ex.Graphics;
using Xen.Camera;
using Microsoft.Xna.Framework.Content;
using GameEngine.Graphics;
using GameEngine.HUD;
using GameEngine.Menus;
using GameEngine.Graphics.Drawables;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;

namespace GameEngine
{       
    public class GraphicsEngine : IUpdate, IDraw, ICullable, IContentOwner
    {
        #region Public Members

        public float Brightness;
        public float Gamma;

        public GraphicsDevice GraphicsDevice;

        public bool Visible;

        public float AspectRatio;

        public Camera3D CameraGame;
        
        public Texture2D NullTex2D;
        public TextureCube NullTexCube;

        public Vector2 ScreenSize;
        public Point ScreenSizeInt;
        public bool IsLowResolution;

        public Rectangle TitleSafeArea;

        public ColorTheme ColorTheme = new ColorTheme();

        /// <summary>
        /// The y size is 9/16 = 0.5625, so a chip's face keeps a 16:9 width-to-height ratio.
        /// </summary>
        public Vector3 ChipSizeStd = new Vector3(1, 9.0f / 16.0f, 0.0333f);
        public Color HudButtonsColor = Color.DimGray;
        public Vector4 SolvedColor = new Vector4(0.46f, 0.48f, 0.83f, .75f);
        public Vector4 UnsolvedColor = new Vector4(0.13f, 0.13f, 0.13f, .75f);

        public ControllerLayoutTextureHelper _controllerLayoutTexHelper;
        public BuyGameTextureHelper _unlockGameTexHelper;
        public PostGameTexHelper _postGameTexHelper;
        public Texture2D _creditsTexture;

        public Curve AnnounceCurve;
        public Curve CameraSpeedCurve;

        #endregion
        #region Private Members

        public List<Texture2D> _preLoadTexture = new List<Texture2D>();

        /// <summary>
        /// Caches textures under the exact content path they were loaded with, so GetTexture can
        /// look them up.
        /// </summary>
        private Dictionary<string, Texture2D> _loadedTextures = new Dictionary<string, Texture2D>();
       

        #endregion

        #region Construction and Initialization

        public GraphicsEngine()
        {

            GraphicsDevice = Core.GameEngine.GraphicsDeviceManager.GraphicsDevice;
            ScreenSize = new Vector2(GraphicsDevice.PresentationParameters.BackBufferWidth,
                                     GraphicsDevice.PresentationParameters.BackBufferHeight);
            ScreenSizeInt = new Point( GraphicsDevice.PresentationParameters.BackBufferWidth,
                                     GraphicsDevice.PresentationParameters.BackBufferHeight);
            // A 1280x720 back buffer gives true and 1920x1080 gives false, which also switches the
            // HUD button color below.
            IsLowResolution = ScreenSizeInt.Y == 720;
            HudButtonsColor = IsLowResolution ? Color.DarkSlateGray : Color.DimGray;

            // Worked example: 1920 / 1080 gives about 1.778, which Initialize passes to the camera
            // projection.
            AspectRatio = ScreenSize.X/ScreenSize.Y;

            TitleSafeArea = GraphicsDevice.DisplayMode.TitleSafeArea;
        }

        public static void SetupGraphicsDeviceManager(ref
            GraphicsDeviceManager graphics,
            ref RenderTargetUsage presentation)
        {

            graphics.SynchronizeWithVerticalRetrace = true;
            graphics.PreferMultiSampling = true;

            // This check runs after the two flags above are already set, so it throws with those
            // settings left applied.
            if (Core.GraphicsEngine != null)
                throw new System.Exception("Setup Graphics with Graphics Engine already created!");
            // The handler rewrites the presentation parameters each time the manager prepares
            // device settings.
            graphics.PreparingDeviceSettings += GraphicsPreparingDeviceSettings;
        }

        private static void GraphicsPreparingDeviceSettings(object sender, PreparingDeviceSettingsEventArgs e)
        {
            // Starts from 4x multisampling at 1280x720 and raises the size only when the display
            // check below passes.
            e.GraphicsDeviceInformation.PresentationParameters.MultiSampleCount = 4;

            e.GraphicsDeviceInformation.PresentationParameters.BackBufferWidth = 1280;
            e.GraphicsDeviceInformation.PresentationParameters.BackBufferHeight = 720;
            e.GraphicsDeviceInformation.PresentationParameters.BackBufferFormat = SurfaceFormat.Color; 

            // Any current display mode of at least 1280x720 gets a 1920x1080 back buffer.
            if (GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Width >= 1280 && 
                GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Height >= 720)
            {
                e.GraphicsDeviceInformation.PresentationParameters.BackBufferWidth = 1920;
                e.GraphicsDeviceInformation.PresentationParameters.BackBufferHeight = 1080; 
                e.GraphicsDeviceInformation.PresentationParameters.BackBufferFormat = SurfaceFormat.Color; 
            }
        }

        public void LoadContent(ContentState state)
        {
            // Load Null resource textures
            NullTex2D = state.Load<Texture2D>("MiscImages/nullTex2D");
            NullTexCube = state.Load<TextureCube>("MiscImages/nullTexCube");
            _creditsTexture  = state.Load<Texture2D>("MiscImages/credits");

            PreLoadTexture("OverlayIcons/leftInfoBar", state);
            PreLoadTexture("OverlayIcons/rightInfoBar", state);
            PreLoadTexture("OverlayIcons/dualInfoBar", state);
            PreLoadTexture("OverlayIcons/image_icon", state);
            PreLoadTexture("OverlayIcons/music_icon", state);
            PreLoadTexture("OverlayIcons/stats_icon", state);
            PreLoadTexture("OverlayIcons/misc_icon", state);
            

            // The helpers are only created in Initialize, so that must run before this method or
            // these calls hit null fields.
            _controllerLayoutTexHelper.LoadContent(state);
            _unlockGameTexHelper.LoadContent(state);
            _postGameTexHelper.LoadContent(state);

            AnnounceCurve = state.Load<Curve>("Menus/AnnounceCurve");

            CameraSpeedCurve = state.Load<Curve>("Menus\\MenuCameraSpeed");
        }

        private void PreLoadTexture(string texturePath, ContentState state)
        {
            Texture2D texture = state.Load<Texture2D>(texturePath);
            // Dictionary.Add throws on a repeated key, so each path can be preloaded only once
            // unless the cache is cleared.
            _loadedTextures.Add(texturePath, texture);

        }

        /// <summary>
        /// Returns null for any path not preloaded in LoadContent, and the key must match the
        /// string used there exactly.
        /// </summary>
        public Texture2D GetTexture(string texturePath)
        {
            Texture2D tex;
            bool ret = _loadedTextures.TryGetValue(texturePath, out tex);
            if (ret)
                return tex;
            else
                return null;

        }
 
        /// <summary>
        /// Worked example: red at alpha 128 becomes (1, 0, 0, ~0.502) and then X ≈ 0.502, while W
        /// is left unchanged.
        /// </summary>
        public static Vector4 PreMultiplyAlpha(ref Color inColor)
        {
            Vector4 returnColor = inColor.ToVector4();
            returnColor.X = returnColor.X * returnColor.W;
            returnColor.Y = returnColor.Y * returnColor.W;
            returnColor.Z = returnColor.Z * returnColor.W;
            return returnColor;
        }


        /// <summary>
        /// Worked example: (960, 540) on a 1920x1080 buffer gives (0.5, 0.5).
        /// </summary>
        public Vector2 NormalizeScreenSize(ref Vector2 vector)
        {
             return vector / ScreenSize;
        }

        public Vector2 NormalizeScreenSize(ref Point point)
        {
            return new Vector2(point.X/ScreenSize.X,point.Y/ScreenSize.Y);
        }


        public void Initialize()
        {
            Gamma = 1.0f;
            Brightness = 1.0f;

            // A 55 degree field of view with near and far planes at 0.1 and 50.
            Projection projection = new Projection(
                                MathHelper.ToRadians(55),
                                0.1f, 50f,
                                 AspectRatio);

            CameraGame = new Camera3D(projection);
            // Both points share the screen-center x and y and differ only by 400 along z, so the
            // view axis runs straight along z.
            CameraGame.LookAt(new Vector3(ScreenSize.X / 2.0f, ScreenSize.Y / 2.0f, 0),
                     new Vector3(ScreenSize.X / 2.0f, ScreenSize.Y / 2.0f, 400f), 
                     Vector3.Up);

            // Registers this object so the screen target calls its CullTest and Draw.
            Core.GameEngine.DrawTargetScreen.Add(this);

            _controllerLayoutTexHelper = new ControllerLayoutTextureHelper();
            // Each helper gets a single pre-draw pass from the global manager.
            Core.GlobalManager.RequestPreDrawOnce(_controllerLayoutTexHelper);
            _unlockGameTexHelper = new BuyGameTextureHelper();
            Core.GlobalManager.RequestPreDrawOnce(_unlockGameTexHelper);
            _postGameTexHelper = new PostGameTexHelper();
            Core.GlobalManager.RequestPreDrawOnce(_postGameTexHelper);

            // Because this object is the content owner passed here, the helpers created above must
            // already exist at this point.
            Core.LoaderManager.SynchronousLoadContent(this, Core.GameEngine.Content);
        }

        public void Draw(DrawState state)
        {            
            // Pushing the game camera and popping it at the end leaves the caller's camera stack
            // as it was. The HUD is drawn after the world and only when its own cull test passes.
            state.Camera.Push(CameraGame);
            Core.GameWorld.Draw(state);
            if(Core.HUDEngine.CullTest(state))
                Core.HUDEngine.Draw(state);
            state.Camera.Pop();
        }

        public bool CullTest(ICuller culler)
        {
            // The screen target gets this flag back, so hiding the engine is done by clearing
            // Visible.
            return Visible; 
        }

        #endregion


        public UpdateFrequency Update(UpdateState state)
        {
            ColorTheme.Update(state);
            // Asks to be updated at the full 60 Hz rate so the color theme advances every frame.
            return UpdateFrequency.FullUpdate60hz;
        }

        public void PreDraw(FrameState state)
        {
            // Skips world and HUD pre-draw work while hidden, the same flag that CullTest reports.
            if (Visible)
            {
                Core.GameWorld.PreDraw(state);
                                
                Core.HUDEngine.PreDraw(state);
                
            }
        }


    }
}
