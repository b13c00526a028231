/*
 * Runs the title screen. It fades in a game logo, a company logo and a pulsing "press start"
 * prompt, and waits for a local player to press Start or A. It then fades everything out and hands
 * over to the menu once storage and media images are ready. Update first advances the state
 * machine in UpdateIntroState and then updates the HUD components, while PreDraw and Draw forward
 * to the same three components. After the fade-out, _specialCycle makes this object also pre-draw
 * the menu. On exit it switches the game state to Menu, schedules the music, adds a
 * TrialTimeComponent, removes itself and disposes its components.
 */
using Microsoft.Xna.Framework;
using Xen;
using GameEngine.HUD;
using GameEngine.HUD.Effects;
using Xen.Input.State;

namespace GameEngine
{
    class GameIntroComponent : GameObjectDrawable
    {
        /// <summary>
        /// The main path is WaitingStartButton, FadingOut, WaitingDeviceSelected, Exiting.
        /// CompanyWaitButton and CompanyDoStuff switch only into each other, forming a separate
        /// loop.
        /// </summary>
        enum GameIntroState
        {
            WaitingStartButton,
            FadingOut,
            WaitingDeviceSelected,
            Exiting,
            CompanyWaitButton,
            CompanyDoStuff,
        };

        /// <summary>
        /// Seconds used both as the fade duration in InitiateHUDComponentsFadeOut and as the wait
        /// in FadingOut, so the menu takes over just as the fade completes.
        /// </summary>
        const float IntroFadeOutTargetTime = 0.7f;

        /// <summary>
        /// Starts as WaitingStartButton, the enum's first value.
        /// </summary>
        GameIntroState _gameIntroState;
        float _introFadeOutTime;

        HudTextureComponent _textureTitle;
        HudTextureComponent _textureCompany;
        HudTextComponent _pressStartText;

        HudTextureComponent _textureCompanyTest;

        /// <summary>
        /// Seconds accumulated over all Update calls; drives the 2.6 s music start and the 0.3 s
        /// exit delay.
        /// </summary>
        float _elapsedTime;
        bool _startedIntroMusic;

        /// <summary>
        /// Set once the fade-out has ended, so that PreDraw also pre-draws the menu and hides this
        /// object.
        /// </summary>
        bool _specialCycle;

        /// <summary>
        /// Holds _elapsedTime from the moment Exiting was entered. It is set to float.MaxValue
        /// after the exit work runs, so the 0.3 s check can never pass again.
        /// </summary>
        float _exitTime;

        /// <summary>
        /// Static switch checked at the top of the CompanyWaitButton state; while it is false that
        /// state does nothing.
        /// </summary>
        public static bool CompanyAwesomeEnabled;

        /// <summary>
        /// Loads content synchronously in the constructor so the three HUD components exist before
        /// the first Update, PreDraw or Draw.
        /// </summary>
        public GameIntroComponent()
        {
            Core.LoaderManager.SynchronousLoadContent( this, Core.GameEngine.Content );
        }

        public override void LoadContent( Xen.ContentState state )
        {
            // Each scale divides a target width by the texture's unscaled width, so the title is
            // 0.35 wide and the company logo 0.21 wide, whatever their pixel sizes. The title
            // starts fading in and sliding at 0.5 s and ends at 3.5 s; the company logo runs from
            // 2.5 s to 4.4 s.
            _textureTitle = new HudTextureComponent( "MiscImages/GameLogo", new Vector2( 0.5f, 0.46f ), 0, AnchorPoint.Bottom );
            _textureTitle.Scale = new Vector2( 0.35f / _textureTitle.SizeUnscaled.X );
            _textureTitle.Transparency = 0.0f;
            _textureTitle.AddEffect( new BaseDelay( 0.5f ),
                                    new BaseTranslation( new Vector2( 0, -0.04f ), HudEffectsMotion.EaseOut, 3.0f ) );
            _textureTitle.AddEffect( new BaseDelay( 0.5f ),
                                     new BaseOpacityShift( 0.0f, 1.0f, HudEffectsMotion.Smooth, 3.0f ) );

            string fileName = (Core.GraphicsEngine.IsLowResolution ? "MiscImages/CompanyLogoLowRes" : "MiscImages/CompanyLogo");

            _textureCompany = new HudTextureComponent( fileName, new Vector2( 0.09f, 0.05f ), 0, AnchorPoint.TopLeft );
            _textureCompany.Scale = new Vector2( 0.21f / _textureCompany.SizeUnscaled.X );
            _textureCompany.Transparency = 0.0f;
            _textureCompany.AddEffect( new BaseDelay( 2.5f ),
                                       new BaseTranslation( new Vector2( 0, 0.23f ), HudEffectsMotion.Smooth, 1.9f ) );
            _textureCompany.AddEffect( new BaseDelay( 2.5f ),
                                       new BaseOpacityShift( 0.0f, 1.0f, HudEffectsMotion.Smooth, 1.9f ) );

            _pressStartText = new HudTextComponent( new Vector2( 0.5f, 0.32f ), 0, AnchorPoint.Center,
                                                    "press start", Color.Transparent.ToVector4() );
            // The prompt fades in from 2.0 s to 3.0 s. The second chain then shifts its colour
            // from light grey to dark slate grey and back, one second each way.
            _pressStartText.AddEffect( new BaseDelay( 2.0f ),
                                       new BaseOpacityShift( 0.0f, 1.0f, HudEffectsMotion.Smooth, 1.0f ) );
            _pressStartText.AddEffect( new BaseDelay( 2.0f ),
                                       new BaseColorShift( Color.LightGray.ToVector4(), Color.DarkSlateGray.ToVector4(), HudEffectsMotion.Smooth, 1.0f, true ),
                                       new BaseColorShift( Color.DarkSlateGray.ToVector4(), Color.LightGray.ToVector4(), HudEffectsMotion.Smooth, 1.0f, true ) );

            _textureTitle.LoadContent( state );
            _textureCompany.LoadContent( state );
            _pressStartText.LoadContent( state );

            base.LoadContent( state );
        }

        public override UpdateFrequency Update( UpdateState state )
        {
            _elapsedTime += state.DeltaTimeSeconds;

            UpdateIntroState( state );

            // Starts the intro music once, after 2.6 s, and only while still waiting for a start
            // press; a press before then skips it.
            if ( _elapsedTime > 2.6f && !_startedIntroMusic && _gameIntroState == GameIntroState.WaitingStartButton )
            {
                Core.MusicEngine.StartIntroMusic();
                _startedIntroMusic = true;
            }

            // Dispose, called from the Exiting state inside UpdateIntroState, sets these fields to
            // null. This check keeps the rest of that same Update call from using them.
            if ( _textureTitle != null )
            {
                _textureTitle.Update( state );
                _textureCompany.Update( state );
                _pressStartText.Update( state );
            }

            return base.Update( state );
        }

        private void UpdateIntroState( UpdateState state )
        {
            switch ( _gameIntroState )
            {
                case GameIntroState.WaitingStartButton:
                    // Only players in SessionManager.LocalPlayers count here. The first one to
                    // release Start or A becomes the menu's active player, and the break stops any
                    // later player from overriding it in the same frame.
                    foreach ( PlayerInformation player in Core.SessionManager.LocalPlayers )
                    {
                        InputState input = state.PlayerInput[player.PlayerIndex].InputState;
                        if ( input.Buttons.Start.OnReleased ||
                            input.Buttons.A.OnReleased )
                        {
                            _gameIntroState = GameIntroState.FadingOut;
                            _introFadeOutTime = 0;
                            Core.SoundEngine.PlaySound( "GameStart", 0.3f );
                            InitiateHUDComponentsFadeOut();
                            Core.MenuManager.ActivePlayer = player;
                            Core.MusicEngine.FinishIntroMusic();
                            break;
                        }
                    }

                    // Runs only if no local player pressed and the guide is not open. A release on
                    // any of the four pad indices then opens the sign-in guide for one pane.
                    // Exceptions from ShowSignIn are swallowed, and the break opens it at most
                    // once per frame.
                    if ( _gameIntroState == GameIntroState.WaitingStartButton &&
                        !Microsoft.Xna.Framework.GamerServices.Guide.IsVisible )
                    {
                        for ( int i = 0; i < 4; i++ )
                        {
                            if ( state.PlayerInput[i].InputState.Buttons.Start.OnReleased ||
                                state.PlayerInput[i].InputState.Buttons.A.OnReleased )
                            {
                                try
                                {
                                    Microsoft.Xna.Framework.GamerServices.Guide.ShowSignIn( 1, false );
                                }
                                catch
                                {
                                }
                                break;
                            }
                        }
                    }

                    break;

                case GameIntroState.FadingOut:
                    // Waits until the fade time passes IntroFadeOutTargetTime. It then asks for
                    // storage to be updated, shows the Welcome announcement and gives the menu one
                    // update before _specialCycle starts its pre-drawing.
                    _introFadeOutTime += state.DeltaTimeSeconds;
                    if ( _introFadeOutTime > IntroFadeOutTargetTime )
                    {
                        Core.UpdateStorage = true;
                        AnnounceWarmUp();
                        Core.MenuManager.Update( state );
                        Core.MenuGraphics.Update( state );

                        _specialCycle = true;

                        _gameIntroState = GameIntroState.WaitingDeviceSelected;
                    }
                    break;

                case GameIntroState.WaitingDeviceSelected:
                    // Starts true, so an empty local player list counts as ready. A player without
                    // a storage device, or whose first options load is not done, makes it false.
                    bool playerReady = true;
                    foreach ( PlayerInformation player in Core.SessionManager.LocalPlayers )
                    {
                        if ( !player.HasStorageDevice || !player.FirstOptionsLoadDone )
                        {
                            playerReady = false;
                            break;
                        }
                    }

                    // Also needs the guide closed and MediaLoaderComponent.ImagesLoaded. If the
                    // storage manager reports that no storage device is used, the per-player
                    // result is ignored.
                    if ( ( playerReady || Core.StorageManager.NotUsingStorageDevice ) &&
                        !Microsoft.Xna.Framework.GamerServices.Guide.IsVisible && 
                        MediaLoaderComponent.ImagesLoaded )
                    {
                        AllMenus.CreditsMenu.CreateEntries();
                        AllMenus.MusicMenu.CreateEntries();

                        _exitTime = _elapsedTime;
                        _gameIntroState = GameIntroState.Exiting;
                    }
                    break;

                case GameIntroState.Exiting:
                    // Waits 0.3 s after entering Exiting. It selects the active player's preferred
                    // playlist, then uses delayed invokes to ready the music engine at 0.5 s and
                    // start playing at 2.5 s.
                    if ( _elapsedTime - _exitTime > 0.3f )
                    {
                        Core.GameStateManager.SetGameState( GameState.Menu );

                        string firstPlaylist = Core.SessionManager.GetCurrentActivePlayer().Options.preferredPlaylist;
                        Core.MusicEngine.SelectPlaylistWithTitle( firstPlaylist );

                        Core.Helpers.Invoker.DelayedInvoke( 0.5f, Core.MusicEngine.ReadyMusicEngine );
                        Core.Helpers.Invoker.DelayedInvoke( 2.5f, Core.MusicEngine.StartPlayingMusic );

                        _exitTime = float.MaxValue;

                        Core.GlobalManager.AddGameObject( new TrialTimeComponent() );
                        
                        // Removes itself from the global manager before Dispose releases and nulls
                        // the HUD components.
                        Core.GlobalManager.RemoveGameObject( this );
                        Dispose();
                    }
                    break;

                // Listens only to player index 0. A press sets the game state to Intro and queues
                // a fade of the company test texture: 0.5 s delay, up to 0.5 over 2.15 s, then to
                // 1 over 0.05 s. It also plays the intro sound.
                case GameIntroState.CompanyWaitButton:
                    if ( !CompanyAwesomeEnabled )
                    {
                        break;
                    }

                    IsVisible = true;

                    if ( state.PlayerInput[0].InputState.Buttons.Start.OnReleased ||
                        state.PlayerInput[0].InputState.Buttons.A.OnReleased )
                    {
                        Core.GameStateManager.SetGameState( GameState.Intro );
                        _gameIntroState = GameIntroState.CompanyDoStuff;

                        _textureCompanyTest.AddEffect( new BaseDelay( 0.5f ),
                                                          new BaseOpacityShift( 0, 0.5f, HudEffectsMotion.Smooth, 2.15f ),
                                                          new BaseOpacityShift( 0.5f, 1, HudEffectsMotion.Smooth, 0.05f ) );

                        Core.SoundEngine.PlaySound( "CompanyIntro" );
                    }
                    break;

                case GameIntroState.CompanyDoStuff:
                    // A second press on pad 0 fades the test texture to 0 over 0.1 s and returns
                    // to waiting for the next press.
                    if ( state.PlayerInput[0].InputState.Buttons.Start.OnReleased ||
                        state.PlayerInput[0].InputState.Buttons.A.OnReleased )
                    {
                        _gameIntroState = GameIntroState.CompanyWaitButton;

                        _textureCompanyTest.AddEffect( new BaseOpacityShift( 1.0f, 0.0f, HudEffectsMotion.Smooth, 0.1f ) );
                    }
                    break;
            }
        }

        /// <summary>
        /// Adds a Music-type "Welcome" announcement at (100, 100) lasting 0.3 s to the global
        /// manager.
        /// </summary>
        private void AnnounceWarmUp()
        {
            GlobalComponents.HudAnnounceConfig config = new GlobalComponents.HudAnnounceConfig();
            config.AnnounceText = "Welcome";
            config.AnnounceType = GlobalComponents.AnnounceType.Music;
            config.Position = new Vector2( 100, 100 );
            config.AnnounceTime = 0.3f;

            GlobalComponents.HudAnnounce hudAnnounce = new GlobalComponents.HudAnnounce( config );
            Core.GlobalManager.AddGameObject( hudAnnounce );
        }

        /// <summary>
        /// Clears each component's running effects and fades it from its current Transparency to 0
        /// over IntroFadeOutTargetTime. The prompt's effect captures its old Transparency as the
        /// start value before Color and Transparency are set below.
        /// </summary>
        private void InitiateHUDComponentsFadeOut()
        {
            _textureTitle.ClearEffects();
            _textureTitle.AddEffect( new BaseOpacityShift( _textureTitle.Transparency, 0, HudEffectsMotion.Smooth, IntroFadeOutTargetTime ) );


            _textureCompany.ClearEffects();
            _textureCompany.AddEffect( new BaseOpacityShift( _textureCompany.Transparency, 0, HudEffectsMotion.Smooth, IntroFadeOutTargetTime ) );


            _pressStartText.ClearEffects();
            _pressStartText.AddEffect( new BaseOpacityShift( _pressStartText.Transparency, 0, HudEffectsMotion.Smooth, IntroFadeOutTargetTime ) );
            _pressStartText.Color = Color.DarkSlateGray.ToVector4();
            _pressStartText.Transparency = 1;
        }


        /// <summary>
        /// The three HUD components are always pre-drawn. Once _specialCycle is set, the menu
        /// manager and menu graphics are pre-drawn too, and IsVisible is set to false on every such
        /// frame.
        /// </summary>
        public override void PreDraw( Xen.FrameState state )
        {
            _textureTitle.PreDraw( state );
            _textureCompany.PreDraw( state );
            _pressStartText.PreDraw( state );

            if ( _specialCycle )
            {
                Core.MenuManager.PreDraw( state );
                Core.MenuGraphics.PreDraw( state );
                IsVisible = false;
            }

            base.PreDraw( state );
        }

        public override void Draw( Xen.DrawState state )
        {
            _textureTitle.Draw( state );
            _textureCompany.Draw( state );
            _pressStartText.Draw( state );

            base.Draw( state );
        }

        /// <summary>
        /// Disposes and nulls the three HUD components before the base disposal; the null check in
        /// Update relies on this.
        /// </summary>
        public override void Dispose()
        {
            _textureTitle.Dispose();
            _textureTitle = null;
            _textureCompany.Dispose();
            _textureCompany = null;
            _pressStartText.Dispose();
            _pressStartText = null;

            base.Dispose();
        }
    }
}
