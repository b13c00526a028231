/*
 * Shows a row of gamepad button prompts that match whatever menu or puzzle the player is in.
 * GamePadFunctionComponent builds one prompt set per screen kind up front. On each Update it reads
 * the global game state, menu screen, match state and puzzle type to decide its visibility and to
 * pick one set as the current HUD. That set alone receives the active player's input and the
 * component's PreDraw and Draw calls. Each set derives from GamePadFunctionInterface, lays its
 * GamePadItem entries out left to right using ButtonSpacing, and forwards update and draw to every
 * item in its list.
 */
using System;
using Xen;
using Microsoft.Xna.Framework;
using Xen.Ex.Graphics2D;
using System.Collections.Generic;
using Xen.Input.State;
using Xen.Input;
using GameEngine.LOGiC.Gallery;

namespace GameEngine.GlobalComponents
{
	/// <summary>
	/// Draws prompts only when IsVisible is true, which Update sets from the game state, and
	/// delegates all per-frame work to whichever prompt set _currentHud points at.
	/// </summary>
	public class GamePadFunctionComponent : GameObjectDrawable
	{
		/// <summary>
		/// Every prompt set is built once in the constructor and kept for the component's lifetime.
		/// Switching screens only repoints _currentHud, so no sets are rebuilt.
		/// </summary>
		private readonly MainMenuPadFunction _mainMenuButtonHud;
		private readonly InMenuPadFunction _menuButtonHud;
		private readonly MenuLeafPadFunction _leafMenuButtonHud;
		private readonly PostGamePadFunction _postGameButtonHud;
		private readonly OptionsPadFunction _optionsButtonHud;
		private readonly OptionsPadStorageFunction _optionsButtonStorageHud;
		private readonly PreSimplexPadFunction _preSimplexButtonHud;
		private readonly InGameSimplexPadFunction _simplexButtonHud;
		private readonly PreMagicChipPadFunction _preMagicButtonHud;
		private readonly InGameMagicChipPadFunction _magicChipButtonHud;
		private readonly PreCubiksPadFunction _preCubiksButtonHud;
		private readonly InGameCubiksPadFunction _cubiksButtonHud;
		private readonly MatchCompletePadFunction _matchCompleteButtonHud;
		private readonly InGalleryPadFunction _galleryButtonHud;
		private readonly InStatsPadFunction _statsButtonHud;
		private readonly UnlockMenuPadFunction _unlockButtonHud;
		/// <summary>
		/// The one prompt set that gets updated and drawn. The constructor sets it, so it is never
		/// null. In game states that neither selection region handles, it keeps whatever set was
		/// last chosen.
		/// </summary>
		private GamePadFunctionInterface _currentHud;

		public GamePadFunctionComponent()
		{
			// The same icon size, text scale and start position are handed to every set. Vector2
			// is a value type, so each constructor gets its own copy and can advance position.X
			// without affecting the others.
			Vector2 iconSize = new Vector2(26f, 26f);
			Vector2 textScale = new Vector2(0.8f, 0.8f);
			Vector2 position = new Vector2(0.06f, 0.05f);

			_mainMenuButtonHud = new MainMenuPadFunction(iconSize, textScale, position);
			_menuButtonHud = new InMenuPadFunction(iconSize, textScale, position);
			_leafMenuButtonHud = new MenuLeafPadFunction(iconSize, textScale, position);
			_postGameButtonHud = new PostGamePadFunction(iconSize, textScale, position);
			_optionsButtonHud = new OptionsPadFunction(iconSize, textScale, position);
			_optionsButtonStorageHud = new OptionsPadStorageFunction(iconSize, textScale, position);
			_preSimplexButtonHud = new PreSimplexPadFunction(iconSize, textScale, position);
			_simplexButtonHud = new InGameSimplexPadFunction(iconSize, textScale, position);
			_preMagicButtonHud = new PreMagicChipPadFunction(iconSize, textScale, position);
			_magicChipButtonHud = new InGameMagicChipPadFunction(iconSize, textScale, position);
			_preCubiksButtonHud = new PreCubiksPadFunction(iconSize, textScale, position);
			_cubiksButtonHud = new InGameCubiksPadFunction(iconSize, textScale, position);
			_matchCompleteButtonHud = new MatchCompletePadFunction(iconSize, textScale, position);
			_galleryButtonHud = new InGalleryPadFunction(iconSize, textScale, position);
			_statsButtonHud = new InStatsPadFunction(iconSize, textScale, position);
			_unlockButtonHud = new UnlockMenuPadFunction(iconSize, textScale, position);

			// The main menu set is the default until the first Update picks a set from the real
			// state.
			_currentHud = _mainMenuButtonHud;
			// Starts hidden. The first Update in Menu, Play, Pause or either transition state
			// turns it on. Other game states leave IsVisible as it was last set.
			IsVisible = false;
		}

		/// <summary>
		/// Rebuilds the unlock screen prompts so the B label reflects whether trial time has ended
		/// at the moment of the call.
		/// </summary>
		public void UpdateUnlockButtons()
		{
			_unlockButtonHud.UpdateButtons();
		}

		public void UpdateOptionskButtons()
		{
		}

		public override UpdateFrequency Update(UpdateState state)
		{

			#region Only show buttons if we allow for buttons to show or hide to various game states
			// Game state and match state are read once here and reused by every region below
			// within this update.
			GameState gameState = Core.GameStateManager.CurrentGameState;
			MatchStateInfo matchState = Core.MatchManager.MatchState;

			if ( gameState == GameState.Menu || gameState == GameState.Play
					|| gameState == GameState.Pause || gameState == GameState.TransitionToGame
					|| gameState == GameState.TransitionToMenu 
				)
			{
				var currentPlayer = Core.SessionManager.GetCurrentActivePlayer();
				// Only a real puzzle in play counts as showing a puzzle; Gallery and Stats are
				// excluded even though they run in the Play state. For example, Play with a Simple
				// puzzle and showButtons false hides the prompts, while Play in the Gallery shows
				// them.
				bool showingPuzzle = (gameState == GameState.Play || gameState == GameState.TransitionToGame)
										&& Core.MatchManager.Configuration.puzzleType != PuzzleType.Gallery
										&& Core.MatchManager.Configuration.puzzleType != PuzzleType.Stats;
				// With no active player there are no options to consult, so prompts fall back to
				// visible.
				if (currentPlayer != null && showingPuzzle)
				{
					IsVisible = currentPlayer.Options.showButtons;
				}
				else
				{
					IsVisible = true;
				}
			}
			#endregion

			#region Within Game Menu Button Control

			// Menu-side selection. The Play and TransitionToGame states are handled by the in-game
			// region below, so at most one of the two regions assigns _currentHud in a single
			// update.
			if ( gameState == GameState.Menu
					|| gameState == GameState.TransitionToMenu
					|| gameState == GameState.Pause
				)
			{
				// Screens are tested in order and the first match wins. Any screen not listed,
				// such as the pause or play menus, falls through to the generic in-menu set at the
				// end.
				if(Core.MenuManager.CurrentScreen.Equals(AllMenus.MainMenu))
				{
					_currentHud = _mainMenuButtonHud;
				}
				else if(Core.MenuManager.CurrentScreen.Equals(AllMenus.OptionsMenu))
				{
					// When no storage device is in use, the options set with the extra Select
					// Storage prompt on X is chosen. Otherwise the plain Save/Discard set is used.
					if(Core.StorageManager.NotUsingStorageDevice)
					{
						_currentHud = _optionsButtonStorageHud;
					}
					else
					{
						_currentHud = _optionsButtonHud;
					}
				}
				else if(Core.MenuManager.CurrentScreen.Equals(AllMenus.PostGameMenu))
				{
					_currentHud = _postGameButtonHud;
				}
				else if(Core.MenuManager.CurrentScreen.Equals(AllMenus.UnlockMenu))
				{
					_currentHud = _unlockButtonHud;
				}
				else if(	Core.MenuManager.CurrentScreen.Equals(AllMenus.AchievementsMenu)
						 || Core.MenuManager.CurrentScreen.Equals(AllMenus.CreditsMenu)
						 || Core.MenuManager.CurrentScreen.Equals(AllMenus.StatsAchievementsMenu)
						 || Core.MenuManager.CurrentScreen.Equals(AllMenus.AchievementsMenu)
						 || Core.MenuManager.CurrentScreen.Equals(AllMenus.StatisticsMenu)
						 || Core.MenuManager.CurrentScreen.Equals(AllMenus.ControllerLayoutMenu)
					    )
				{
					_currentHud = _leafMenuButtonHud;
				}
				else
				{
					_currentHud = _menuButtonHud;
				}
			}

			#endregion

			#region In Game Pad Control

			// In-game selection runs only for Play and the transition into a game.
			if (gameState == GameState.Play || gameState == GameState.TransitionToGame)
			{

				// Gallery and Stats bypass the match state test. They keep their own prompts
				// whatever the match state is. Any other puzzle type in a match state other than
				// Playing or PreStart falls to the match complete set.
				if ( matchState == MatchStateInfo.Playing
						|| matchState == MatchStateInfo.PreStart
						|| Core.MatchManager.Configuration.puzzleType == PuzzleType.Gallery
						|| Core.MatchManager.Configuration.puzzleType == PuzzleType.Stats
				   )
				{
					// Each playable puzzle type has two sets: a pre-start one offering Scramble
					// and an in-play one. A puzzle type with no case here leaves _currentHud
					// unchanged.
					switch (Core.MatchManager.Configuration.puzzleType)
					{
						case PuzzleType.Simple:
						{
							if (matchState == MatchStateInfo.PreStart)
                                _currentHud = _preSimplexButtonHud;
                            else
                                _currentHud = _simplexButtonHud;

                            break;
						}
						case PuzzleType.Double:
						{
							if (matchState == MatchStateInfo.PreStart)
                                _currentHud = _preMagicButtonHud;
                            else
                                _currentHud = _magicChipButtonHud;

                            break;
						}
						case PuzzleType.Cubiks:
						{
							if (matchState == MatchStateInfo.PreStart)
                                _currentHud = _preCubiksButtonHud;
                            else
                                _currentHud = _cubiksButtonHud;

                            break;
						}
						case PuzzleType.Gallery:
						{
							// An empty gallery has nothing to inspect or play, so only the leaf
							// set with B Back is shown instead of the full gallery prompts.
							if (GalleryStaticInfo.isGalleryEmpty)
							{
								_currentHud = _leafMenuButtonHud;
							}
							else
							{
								_currentHud = _galleryButtonHud;
							}
							break;
						}
						case PuzzleType.Stats:
						{
							_currentHud = _statsButtonHud;
							break;
						}
					}
				}
				else
				{
					// Reached, for example, by a Simple puzzle whose match state is neither
					// Playing nor PreStart. It shows only A Continue.
					_currentHud = _matchCompleteButtonHud;
				}	
			}

			#endregion

			#region Updates the HUD with proper information

			// The player is fetched again because the earlier lookup only exists inside the
			// visibility check's scope. Without a player no set is updated this frame, but PreDraw
			// and Draw still run on the current set.
			PlayerInformation player = Core.SessionManager.GetCurrentActivePlayer();
			if (player != null)
			{
				PlayerIndex playerIndex = player.PlayerIndex;
				// Input is taken from the active player's own controller index, so prompts react
				// to that pad only.
				InputState input = state.PlayerInput[playerIndex].InputState;

				// The set's returned update frequency is not passed on; the component returns its
				// base class result below.
				_currentHud.Update(state, ref input);
			}

			#endregion

			return base.Update(state);
		}
		/// <summary>
		/// Forwards PreDraw to the current set before the base component's own PreDraw.
		/// </summary>
		public override void PreDraw(FrameState state)
		{
			_currentHud.PreDraw(state);
			base.PreDraw(state);
		}
		/// <summary>
		/// Draws only the current set's items; all other sets stay idle this frame.
		/// </summary>
		public override void Draw(DrawState state)
		{
			_currentHud.Draw(state);
			base.Draw(state);
		}

		/// <summary>
		/// Forwards the solution flag to both in-game puzzle sets, whichever one is current, so
		/// either shows the matching prompts as soon as it is selected.
		/// </summary>
		public void UpdateShowingSolution(bool showingSolution)
		{
			_simplexButtonHud.UpdateShowingSolution(showingSolution);
			_magicChipButtonHud.UpdateShowingSolution(showingSolution);
		}
	}

    /// <summary>
    /// Base for every prompt set. Each subclass constructor must fill buttonList, because every
    /// method here iterates it without a null check. Update, PreDraw and Draw simply fan out to
    /// each GamePadItem in list order.
    /// </summary>
    class GamePadFunctionInterface
    {
        protected List<GamePadItem> buttonList;

        public virtual void PreDraw(FrameState state)
        {
            foreach(GamePadItem button in buttonList)
            {
                button.PreDraw(state);
            }
        }

        public virtual void Draw(DrawState state)
        {
            foreach (GamePadItem button in buttonList)
            {
                button.Draw(state);
            }
        }

        /// <summary>
        /// Each item gets the same input state, so every item can react to its own button from one
        /// shared read of the pad.
        /// </summary>
        public virtual UpdateFrequency Update(UpdateState state, ref InputState input)
        {
            foreach(GamePadItem button in buttonList)
            {
                button.UpdateItemState(ref input);
            }

            return Xen.UpdateFrequency.FullUpdate60hz;
        }

        /// <summary>
        /// Returns the horizontal step between prompts as a fraction of screen width. It measures a
        /// run of x characters in the menu font and divides by the screen width in pixels. Low
        /// resolution uses 13 characters instead of 15. For example, a 150 pixel measurement on a
        /// 1280 pixel wide screen gives about 0.117, so prompts starting at 0.06 land at 0.06,
        /// 0.177 and 0.294.
        /// </summary>
        protected virtual float ButtonSpacing()
        {
            if (Core.GraphicsEngine.IsLowResolution)
            {
                return Core.MenuGraphics.spriteFont.MeasureString(
                        "xxxxxxxxxxxxx"
                    ).X / Core.GraphicsEngine.ScreenSize.X;
            }
            else 
            {
                return Core.MenuGraphics.spriteFont.MeasureString(
                        "xxxxxxxxxxxxxxx"
                    ).X / Core.GraphicsEngine.ScreenSize.X;
            }
        }
    }
  
    /// <summary>
    /// Main menu prompts: Select on A, Credits on X and Options on Y, laid out left to right.
    /// </summary>
    class MainMenuPadFunction : GamePadFunctionInterface
    {
        public MainMenuPadFunction(
                Vector2 iconSize
            , Vector2 textScale
            , Vector2 position
        )
        {
            buttonList = new List<GamePadItem>();

            GamePadItem.GamePadItemTextPosition textPosition = GamePadItem.GamePadItemTextPosition.Right;

            buttonList.Add(
                new GamePadItem(GamePadFunctions.A
                    , "Select"
                    , position
                    , textPosition
                    , Core.GraphicsEngine.HudButtonsColor
                    , textScale
                    , buttonTextureName: "buttonA"
                    , size: iconSize
                    )
            );

            // The item was already built with the previous position, so moving the local copy only
            // affects the next prompt.
            position.X += ButtonSpacing();

            buttonList.Add(
                new GamePadItem(GamePadFunctions.X
                    , "Credits"
                    , position
                    , textPosition
                    , Core.GraphicsEngine.HudButtonsColor
                    , textScale
                    , buttonTextureName: "buttonX"
                    , size: iconSize
                    )
            );

            position.X += ButtonSpacing();

            buttonList.Add(
                new GamePadItem(GamePadFunctions.Y
                    , "Options"
                    , position
                    , textPosition
                    , Core.GraphicsEngine.HudButtonsColor
                    , textScale
                    , buttonTextureName: "buttonY"
                    , size: iconSize
                    )
            );

            position.X += ButtonSpacing();
        }
    }
    
    /// <summary>
    /// Generic submenu prompts: Select on A and Back on B, plus an Options prompt on Y whose
    /// visibility depends on the current screen.
    /// </summary>
    class InMenuPadFunction : GamePadFunctionInterface
    {
        /// <summary>
        /// Kept as a field, separately from the list, so Update can toggle its visibility every
        /// frame.
        /// </summary>
        readonly GamePadItem _buttonY;
        public InMenuPadFunction(
                Vector2 iconSize
            , Vector2 textScale
            , Vector2 position
        )
        {
            buttonList = new List<GamePadItem>();

            GamePadItem.GamePadItemTextPosition textPosition = GamePadItem.GamePadItemTextPosition.Right;

            buttonList.Add(
                new GamePadItem(GamePadFunctions.A
                    , "Select"
                    , position
                    , textPosition
                    , Core.GraphicsEngine.HudButtonsColor
                    , textScale
                    , buttonTextureName: "buttonA"
                    , size: iconSize
                    )
            );
            
            position.X += ButtonSpacing();

            buttonList.Add(
                new GamePadItem(GamePadFunctions.B
                    , "Back"
                    , position
                    , textPosition
                    , Core.GraphicsEngine.HudButtonsColor
                    , textScale
                    , buttonTextureName: "buttonB"
                    , size: iconSize
                    )
            );

            position.X += ButtonSpacing();
            _buttonY = new GamePadItem(GamePadFunctions.Y
                    , "Options"
                    , position
                    , textPosition
                    , Core.GraphicsEngine.HudButtonsColor
                    , textScale
                    , buttonTextureName: "buttonY"
                    , size: iconSize
            );
            buttonList.Add(_buttonY);
        }

        public override UpdateFrequency Update(UpdateState state, ref InputState input)
        {
            // The Options prompt is shown only on the pause, play and music menus and hidden on
            // every other screen that uses this set. It is decided before the base Update so the
            // items see this frame's visibility.
            if (Core.MenuManager.CurrentScreen == AllMenus.PauseMenu ||
					Core.MenuManager.CurrentScreen == AllMenus.PlayMenu ||
					Core.MenuManager.CurrentScreen == AllMenus.MusicMenu)
                _buttonY.isVisible = true;
            else
                _buttonY.isVisible = false;


            return base.Update(state, ref input);
        }
    }


    /// <summary>
    /// Before a simple puzzle starts there is one prompt, A Scramble, so no spacing step is needed.
    /// </summary>
    class PreSimplexPadFunction : GamePadFunctionInterface
    {
        public PreSimplexPadFunction(
                Vector2 iconSize
            , Vector2 textScale
            , Vector2 position
        )
        {
            buttonList = new List<GamePadItem>();

            GamePadItem.GamePadItemTextPosition textPosition = GamePadItem.GamePadItemTextPosition.Right;

            buttonList.Add(
                new GamePadItem(GamePadFunctions.A
                    , "Scramble"
                    , position
                    , textPosition
                    , Core.GraphicsEngine.HudButtonsColor
                    , textScale
                    , buttonTextureName: "buttonA"
                    , size: iconSize
                    )
            );
        }
    }
        
    /// <summary>
    /// In-play prompts for the simple puzzle. The fields keep references to each item so
    /// UpdateShowingSolution can switch visibility without searching the list.
    /// </summary>
    class InGameSimplexPadFunction : GamePadFunctionInterface
    {
		GamePadItem _itemA;
		GamePadItem _itemBShow;
		GamePadItem _itemBHide;
		GamePadItem _itemY;

		public InGameSimplexPadFunction(
                Vector2 iconSize
            , Vector2 textScale
            , Vector2 position
        )
        {
            buttonList = new List<GamePadItem>();
            
            GamePadItem.GamePadItemTextPosition textPosition = GamePadItem.GamePadItemTextPosition.Right;

            _itemA = new GamePadItem(GamePadFunctions.A
                    , "hold piece"
                    , position
                    , textPosition
                    , Core.GraphicsEngine.HudButtonsColor
                    , textScale
                    , buttonTextureName: "buttonA"
                    , size: iconSize
                    );
            buttonList.Add(_itemA);

            position.X += ButtonSpacing();

            _itemBShow = new GamePadItem(GamePadFunctions.B
                    , "show solution"
                    , position
                    , textPosition
                    , Core.GraphicsEngine.HudButtonsColor
                    , textScale
                    , buttonTextureName: "buttonB"
                    , size: iconSize
                    );
            buttonList.Add(_itemBShow);

            // Built at the same position as the show solution item, because the spacing step is
            // skipped. The two B prompts share one slot and UpdateShowingSolution keeps exactly
            // one of them visible.
            _itemBHide = new GamePadItem(GamePadFunctions.B
                    , "hide solution"
                    , position
                    , textPosition
                    , Core.GraphicsEngine.HudButtonsColor
                    , textScale
                    , buttonTextureName: "buttonB"
                    , size: iconSize
                    );
            buttonList.Add(_itemBHide);
            
            position.X += ButtonSpacing();

            _itemY = new GamePadItem(GamePadFunctions.Y
                    , "hint"
                    , position
                    , textPosition
                    , Core.GraphicsEngine.HudButtonsColor
                    , textScale
                    , buttonTextureName: "buttonY"
                    , size: iconSize
                    );
            buttonList.Add(_itemY);


            position.X += ButtonSpacing();
            
        }

		/// <summary>
		/// A true flag makes A, the show solution B prompt and Y visible and hides the hide
		/// solution B prompt. A false flag does the reverse, so the two B labels never overlap.
		/// </summary>
		public void UpdateShowingSolution(bool showingSolution)
		{
			_itemA.isVisible = showingSolution;
			_itemBShow.isVisible = showingSolution;
			_itemY.isVisible = showingSolution;

			_itemBHide.isVisible = !showingSolution;
		}
    }

    /// <summary>
    /// Pre-start prompts for the Double puzzle type: A Scramble and X flip puzzle.
    /// </summary>
    class PreMagicChipPadFunction : GamePadFunctionInterface
    {
        public PreMagicChipPadFunction(
                Vector2 iconSize
            , Vector2 textScale
            , Vector2 position
        )
        {
            buttonList = new List<GamePadItem>();

            GamePadItem.GamePadItemTextPosition textPosition = GamePadItem.GamePadItemTextPosition.Right;
            
            buttonList.Add(
                new GamePadItem(GamePadFunctions.A
                    , "Scramble"
                    , position
                    , textPosition
                    , Core.GraphicsEngine.HudButtonsColor
                    , textScale
                    , buttonTextureName: "buttonA"
                    , size: iconSize
                    )
            );

            position.X += ButtonSpacing();

            buttonList.Add(
                new GamePadItem(GamePadFunctions.X
                    , "flip puzzle"
                    , position
                    , textPosition
                    , Core.GraphicsEngine.HudButtonsColor
                    , textScale
                    , buttonTextureName: "buttonX"
                    , size: iconSize
                    )
            );

            position.X += ButtonSpacing();
        }
    }

    /// <summary>
    /// In-play prompts for the Double puzzle type. These are the simple puzzle's prompts plus X
    /// flip puzzle and right stick flip piece, with the same shared B slot for the show and hide
    /// solution labels.
    /// </summary>
    class InGameMagicChipPadFunction : GamePadFunctionInterface
    {
		GamePadItem _itemX;
		GamePadItem _itemA;
		GamePadItem _itemBShow;
		GamePadItem _itemBHide;
		GamePadItem _itemY;
		GamePadItem _itemRThumb;

        public InGameMagicChipPadFunction(
                Vector2 iconSize
            , Vector2 textScale
            , Vector2 position
        )
        {
            buttonList = new List<GamePadItem>();
            
            GamePadItem.GamePadItemTextPosition textPosition 
                    = GamePadItem.GamePadItemTextPosition.Right;

            _itemA = new GamePadItem(GamePadFunctions.A
                        , "hold piece"
                        , position
                        , textPosition
                        , Core.GraphicsEngine.HudButtonsColor
                        , textScale
                        , buttonTextureName: "buttonA"
                        , size: iconSize
                    );
            buttonList.Add(_itemA);

            position.X += ButtonSpacing();

            _itemBShow = new GamePadItem(GamePadFunctions.B
                        , "show solution"
                        , position
                        , textPosition
                        , Core.GraphicsEngine.HudButtonsColor
                        , textScale
                        , buttonTextureName: "buttonB"
                        , size: iconSize
                    );
            buttonList.Add(_itemBShow);

            // Shares the show solution item's position, because no spacing step comes between
            // them; only one of the two is visible at a time.
            _itemBHide = new GamePadItem(GamePadFunctions.B
                        , "hide solution"
                        , position
                        , textPosition
                        , Core.GraphicsEngine.HudButtonsColor
                        , textScale
                        , buttonTextureName: "buttonB"
                        , size: iconSize
                    );
            buttonList.Add(_itemBHide);

            position.X += ButtonSpacing();

            _itemX = new GamePadItem(GamePadFunctions.X
                        , "flip puzzle"
                        , position
                        , textPosition
                        , Core.GraphicsEngine.HudButtonsColor
                        , textScale
                        , buttonTextureName: "buttonX"
                        , size: iconSize
                    );
            buttonList.Add(_itemX);

            position.X += ButtonSpacing();


            _itemY = new GamePadItem(GamePadFunctions.Y
                        , "hint"
                        , position
                        , textPosition
                        , Core.GraphicsEngine.HudButtonsColor
                        , textScale
                        , buttonTextureName: "buttonY"
                        , size: iconSize
                    );
            buttonList.Add(_itemY);

            position.X += ButtonSpacing();


            _itemRThumb = new GamePadItem(GamePadFunctions.RightStick
                    , "flip piece"
                    , position
                    , textPosition
                    , Core.GraphicsEngine.HudButtonsColor
                    , textScale
                    , buttonTextureName: "rightstick"
                    , size: iconSize
                );
            buttonList.Add(_itemRThumb);

            position.X += ButtonSpacing();
        }

		/// <summary>
		/// Same switch as the simple puzzle set, but X and the right stick prompt also follow the
		/// flag, so a false flag leaves only the hide solution B prompt visible.
		/// </summary>
		public void UpdateShowingSolution(bool showingSolution)
		{
			_itemA.isVisible = showingSolution;
			_itemBShow.isVisible = showingSolution;
			_itemX.isVisible = showingSolution;
			_itemY.isVisible = showingSolution;
			_itemRThumb.isVisible = showingSolution;

			_itemBHide.isVisible = !showingSolution;
		}
    }

    /// <summary>
    /// Pre-start prompts for the Cubiks puzzle type: A Scramble and the D-pad for viewing the cube.
    /// </summary>
    class PreCubiksPadFunction : GamePadFunctionInterface
    {
        public PreCubiksPadFunction(
                Vector2 iconSize
            , Vector2 textScale
            , Vector2 position
        )
        {
            buttonList = new List<GamePadItem>();

            GamePadItem.GamePadItemTextPosition textPosition = GamePadItem.GamePadItemTextPosition.Right;
            
            buttonList.Add(
                new GamePadItem(GamePadFunctions.A
                    , "Scramble"
                    , position
                    , textPosition
                    , Core.GraphicsEngine.HudButtonsColor
                    , textScale
                    , buttonTextureName: "buttonA"
                    , size: iconSize
                    )
            );

            position.X += ButtonSpacing();

            buttonList.Add(
                new GamePadItem(GamePadFunctions.DPad
                    , "View the Cube"
                    , position
                    , textPosition
                    , Core.GraphicsEngine.HudButtonsColor
                    , textScale
                    , buttonTextureName: "dpad"
                    , size: iconSize
                    )
            );
        }
    }

    /// <summary>
    /// In-play prompts for the Cubiks puzzle type: five controls from the D-pad to Back, each one
    /// spacing step to the right of the last. No item is toggled by UpdateShowingSolution, because
    /// the component forwards that call to the other two puzzle sets only.
    /// </summary>
    class InGameCubiksPadFunction : GamePadFunctionInterface
    {
        public InGameCubiksPadFunction(
                Vector2 iconSize
            , Vector2 textScale
            , Vector2 position
        )
        {
            buttonList = new List<GamePadItem>();
            
            GamePadItem.GamePadItemTextPosition textPosition = GamePadItem.GamePadItemTextPosition.Right;


            buttonList.Add(
                new GamePadItem(GamePadFunctions.DPad
                    , "View the Cube"
                    , position
                    , textPosition
                    , Core.GraphicsEngine.HudButtonsColor
                    , textScale
                    , buttonTextureName: "dpad"
                    , size: iconSize
                    )
            );
            position.X += ButtonSpacing();

            buttonList.Add(
                new GamePadItem(GamePadFunctions.LeftTrigger
                    , "View Top"
                    , position
                    , textPosition
                    , Core.GraphicsEngine.HudButtonsColor
                    , textScale
                    , buttonTextureName: "lefttrigger"
                    , size: iconSize
                    )
            );
            position.X += ButtonSpacing();
             
            buttonList.Add(
                new GamePadItem(GamePadFunctions.RightTrigger
                    , "View Bottom"
                    , position
                    , textPosition
                    , Core.GraphicsEngine.HudButtonsColor
                    , textScale
                    , buttonTextureName: "righttrigger"
                    , size: iconSize
                    )
            );

            position.X += ButtonSpacing();
            
             
            buttonList.Add(
                new GamePadItem(GamePadFunctions.RightStick
                    , "Rotate the Cube"
                    , position
                    , textPosition
                    , Core.GraphicsEngine.HudButtonsColor
                    , textScale
                    , buttonTextureName: "rightstick"
                    , size: iconSize
                    )
            );
            position.X += ButtonSpacing();

            buttonList.Add(
                new GamePadItem(GamePadFunctions.Back
                    , "change music"
                    , position
                    , textPosition
                    , Core.GraphicsEngine.HudButtonsColor
                    , textScale
                    , buttonTextureName: "back"
                    , size: iconSize
                    )
            );
        }
    }

    /// <summary>
    /// Shown when a non-gallery, non-stats puzzle is in play but its match is neither Playing nor
    /// PreStart. Its only prompt is A Continue.
    /// </summary>
    class MatchCompletePadFunction : GamePadFunctionInterface
    {
        public MatchCompletePadFunction(
                Vector2 iconSize
            , Vector2 textScale
            , Vector2 position
        )
        {
            buttonList = new List<GamePadItem>();

            GamePadItem.GamePadItemTextPosition textPosition = GamePadItem.GamePadItemTextPosition.Right;
            
            buttonList.Add(
                new GamePadItem(GamePadFunctions.A
                    , "Continue"
                    , position
                    , textPosition
                    , Core.GraphicsEngine.HudButtonsColor
                    , textScale
                    , buttonTextureName: "buttonA"
                    , size: iconSize
                    )
            );
        }
    }

    /// <summary>
    /// Post-game menu prompts: A Continue, right trigger Time/Moves and X Restart.
    /// </summary>
    class PostGamePadFunction : GamePadFunctionInterface
    {
        public PostGamePadFunction(
                Vector2 iconSize
            , Vector2 textScale
            , Vector2 position
        )
        {
            buttonList = new List<GamePadItem>();

            GamePadItem.GamePadItemTextPosition textPosition = GamePadItem.GamePadItemTextPosition.Right;

            buttonList.Add(
                new GamePadItem(GamePadFunctions.A
                    , "Continue"
                    , position
                    , textPosition
                    , Core.GraphicsEngine.HudButtonsColor
                    , textScale
                    , buttonTextureName: "buttonA"
                    , size: iconSize
                    )
            );
            
            position.X += ButtonSpacing();

            buttonList.Add(
                new GamePadItem(GamePadFunctions.RightTrigger
                    , "Time/Moves"
                    , position
                    , textPosition
                    , Core.GraphicsEngine.HudButtonsColor
                    , textScale
                    , buttonTextureName: "righttrigger"
                    , size: iconSize
                    )
            );

            position.X += ButtonSpacing();

            buttonList.Add(
                new GamePadItem(GamePadFunctions.X
                    , "Restart"
                    , position
                    , textPosition
                    , Core.GraphicsEngine.HudButtonsColor
                    , textScale
                    , buttonTextureName: "buttonX"
                    , size: iconSize
                    )
            );

            position.X += ButtonSpacing();
        }
    }

    /// <summary>
    /// Options prompts when a storage device is in use: A Save and B Discard. The construction
    /// arguments are stored so CreateButtons can lay the list out from the original start each time
    /// it runs.
    /// </summary>
    class OptionsPadFunction : GamePadFunctionInterface
    {
        private Vector2 _iconSize;
        private Vector2 _textScale;
        private Vector2 _originalPosition;

        public OptionsPadFunction(
                Vector2 iconSize
            , Vector2 textScale
            , Vector2 originalPosition
        )
        {
            _iconSize = iconSize;
            _textScale = textScale;
            _originalPosition = originalPosition;
            buttonList = new List<GamePadItem>();
            CreateButtons();
        }

        private void CreateButtons()
        {
            // Cleared first so a repeated build replaces the prompts instead of appending a second
            // copy.
            buttonList.Clear();

            GamePadItem.GamePadItemTextPosition textPosition = GamePadItem.GamePadItemTextPosition.Right;
            // A fresh copy of the stored start, so advancing X here never moves the start used by
            // a later rebuild.
            Vector2 position = _originalPosition;

            
            buttonList.Add(
                new GamePadItem(GamePadFunctions.A
                    , "Save"
                    , position
                    , textPosition
                    , Core.GraphicsEngine.HudButtonsColor
                    , _textScale
                    , buttonTextureName: "buttonA"
                    , size: _iconSize
                    )
            );
            position.X += ButtonSpacing();
            
            buttonList.Add(
                new GamePadItem(GamePadFunctions.B
                    , "Discard"
                    , position
                    , textPosition
                    , Core.GraphicsEngine.HudButtonsColor
                    , _textScale
                    , buttonTextureName: "buttonB"
                    , size: _iconSize
                    )
            );
        }
    }

    /// <summary>
    /// Options prompts when no storage device is in use. Save and Discard are built the same way as
    /// in the other options set, plus X Select Storage at a third slot.
    /// </summary>
    class OptionsPadStorageFunction : GamePadFunctionInterface
    {
        private Vector2 _iconSize;
        private Vector2 _textScale;
        private Vector2 _originalPosition;

        public OptionsPadStorageFunction(
                Vector2 iconSize
            , Vector2 textScale
            , Vector2 originalPosition
        )
        {
            _iconSize = iconSize;
            _textScale = textScale;
            _originalPosition = originalPosition;
            buttonList = new List<GamePadItem>();
            CreateButtons();
        }

        private void CreateButtons()
        {
            buttonList.Clear();

            GamePadItem.GamePadItemTextPosition textPosition = GamePadItem.GamePadItemTextPosition.Right;
            // Copied from the stored start so each rebuild lays out from the same point.
            Vector2 position = _originalPosition;


            buttonList.Add(
                new GamePadItem(GamePadFunctions.A
                    , "Save"
                    , position
                    , textPosition
                    , Core.GraphicsEngine.HudButtonsColor
                    , _textScale
                    , buttonTextureName: "buttonA"
                    , size: _iconSize
                    )
            );
            position.X += ButtonSpacing();

            buttonList.Add(
                new GamePadItem(GamePadFunctions.B
                    , "Discard"
                    , position
                    , textPosition
                    , Core.GraphicsEngine.HudButtonsColor
                    , _textScale
                    , buttonTextureName: "buttonB"
                    , size: _iconSize
                    )
            );

            position.X += ButtonSpacing();

            buttonList.Add(
                new GamePadItem(GamePadFunctions.X
                    , "Select Storage"
                    , position
                    , textPosition
                    , Core.GraphicsEngine.HudButtonsColor
                    , _textScale
                    , buttonTextureName: "buttonX"
                    , size: _iconSize
                    )
            );
        }
    }
    
    /// <summary>
    /// Set for leaf screens with nothing to select; its only prompt is B Back. It is also reused
    /// for an empty gallery.
    /// </summary>
    class MenuLeafPadFunction: GamePadFunctionInterface
    {
        public MenuLeafPadFunction(
                Vector2 iconSize
            , Vector2 textScale
            , Vector2 position
        )
        {
            buttonList = new List<GamePadItem>();

            GamePadItem.GamePadItemTextPosition textPosition = GamePadItem.GamePadItemTextPosition.Right;

            buttonList.Add(
                new GamePadItem(GamePadFunctions.B
                    , "Back"
                    , position
                    , textPosition
                    , Core.GraphicsEngine.HudButtonsColor
                    , textScale
                    , buttonTextureName: "buttonB"
                    , size: iconSize
                    )
            );
        }
    }
    
    /// <summary>
    /// Gallery prompts: five controls from A to Start. Their drawing is gated by the gallery's
    /// ShowHud flag.
    /// </summary>
    class InGalleryPadFunction : GamePadFunctionInterface
    {
        public InGalleryPadFunction(
                Vector2 iconSize
            , Vector2 textScale
            , Vector2 position
        )
        {
            buttonList = new List<GamePadItem>();

            GamePadItem.GamePadItemTextPosition textPosition = GamePadItem.GamePadItemTextPosition.Right;

            buttonList.Add(
                new GamePadItem(GamePadFunctions.A
                    , "More Info"
                    , position
                    , textPosition
                    , Core.GraphicsEngine.HudButtonsColor
                    , textScale
                    , buttonTextureName: "buttonA"
                    , size: iconSize
                    )
            ); 
            position.X += ButtonSpacing();
            this.buttonList.Add(
                new GamePadItem(GamePadFunctions.B
                    , "Back"
                    , position
                    , textPosition
                    , Core.GraphicsEngine.HudButtonsColor
                    , textScale
                    , buttonTextureName: "buttonB"
                    , size: iconSize
                    )
            ); 

            position.X += ButtonSpacing();

            buttonList.Add(
                new GamePadItem(GamePadFunctions.X
                    , "Play Media"
                    , position
                    , textPosition
                    , Core.GraphicsEngine.HudButtonsColor
                    , textScale
                    , buttonTextureName: "buttonX"
                    , size: iconSize
                    )
            );

            position.X += ButtonSpacing();

            buttonList.Add(
                new GamePadItem(GamePadFunctions.Y
                    , "Options"
                    , position
                    , textPosition
                    , Core.GraphicsEngine.HudButtonsColor
                    , textScale
                    , buttonTextureName: "buttonY"
                    , size: iconSize
                    )
            );
            position.X += ButtonSpacing();
            
            buttonList.Add(
                new GamePadItem(GamePadFunctions.Start
                    , "Slide Show"
                    , position
                    , textPosition
                    , Core.GraphicsEngine.HudButtonsColor
                    , textScale
                    , buttonTextureName: "start"
                    , size: iconSize
                    )
            );

            position.X += ButtonSpacing();
        }

        /// <summary>
        /// Skips drawing while ShowHud is false. PreDraw and Update still reach every item, so the
        /// prompts keep their state and reappear at once when the flag turns true.
        /// </summary>
        public override void Draw(DrawState state)
        {
            if(GalleryStaticInfo.ShowHud)
            {
                base.Draw(state);
            }
        }
    }

    /// <summary>
    /// Stats screen prompts: B Back and Y Options.
    /// </summary>
    class InStatsPadFunction : GamePadFunctionInterface
    {
        public InStatsPadFunction(
                Vector2 iconSize
            , Vector2 textScale
            , Vector2 position
        )
        {
            buttonList = new List<GamePadItem>();

            GamePadItem.GamePadItemTextPosition textPosition = GamePadItem.GamePadItemTextPosition.Right;

            buttonList.Add(
                new GamePadItem(GamePadFunctions.B
                    , "Back"
                    , position
                    , textPosition
                    , Core.GraphicsEngine.HudButtonsColor
                    , textScale
                    , buttonTextureName: "buttonB"
                    , size: iconSize
                    )
            );

            position.X += ButtonSpacing();

            buttonList.Add(
                new GamePadItem(GamePadFunctions.Y
                    , "Options"
                    , position
                    , textPosition
                    , Core.GraphicsEngine.HudButtonsColor
                    , textScale
                    , buttonTextureName: "buttonY"
                    , size: iconSize
                    )
            );
        }
    }

    /// <summary>
    /// Unlock screen prompts. The list is rebuilt through UpdateButtons rather than fixed at
    /// construction, because the B label depends on trial state at the time of the build.
    /// </summary>
    class UnlockMenuPadFunction : GamePadFunctionInterface
    {
        private Vector2 _iconSize;
        private Vector2 _textScale;
        private Vector2 _originalPosition;

        public UnlockMenuPadFunction(
                Vector2 iconSize
            , Vector2 textScale
            , Vector2 originalPosition
        )
        {
            this._iconSize = 1.0f * iconSize;
            this._textScale = textScale;
            this._originalPosition = originalPosition;
            buttonList = new List<GamePadItem>();
            UpdateButtons();
        }

        /// <summary>
        /// Clears and refills the list from the stored start position. The component's
        /// UpdateUnlockButtons calls it to pick up a changed trial state, and the constructor calls
        /// it once.
        /// </summary>
        public void UpdateButtons()
        {
            buttonList.Clear();

            GamePadItem.GamePadItemTextPosition textPosition = GamePadItem.GamePadItemTextPosition.Right;
            Vector2 position = _originalPosition;


            buttonList.Add(
                new GamePadItem(GamePadFunctions.X
                    , "Unlock Full Game"
                    , position
                    , textPosition
                    , Core.GraphicsEngine.HudButtonsColor
                    , _textScale
                    , buttonTextureName: "buttonX"
                    , size: _iconSize
                    )
            );
            // Advances by one and a half spacing steps to leave room for the longer Unlock Full
            // Game label. With a spacing of 0.12, the B prompt starts at 0.06 + 0.18 = 0.24.
            position.X += ButtonSpacing() + 0.5f * ButtonSpacing();


			string continueMessage = "Continue Playing";
			// Read only while building. If the trial ends later, the label stays Continue Playing
			// until UpdateButtons runs again.
			if (TrialTimeComponent.HasTrialTimeEnded())
			{
				continueMessage = "Exit Game";
			}

            buttonList.Add(
                new GamePadItem(GamePadFunctions.B
                    , continueMessage
                    , position
                    , textPosition
                    , Core.GraphicsEngine.HudButtonsColor
                    , _textScale
                    , buttonTextureName: "buttonB"
                    , size: _iconSize
                    )
            );
        }
    }
   
}
