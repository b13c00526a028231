/*
 * Play menu with four entries at fixed positions: Start, puzzle type, theme and difficulty. The
 * casts to EntryList[1], [2] and [3] here and in EntryGo depend on that order. Entering the menu,
 * or moving left or right on the type entry, rebuilds the theme list according to whether the
 * current player still has unsolved media of that type, keeping the same theme chosen where it
 * still exists. Start copies the three choices into the match configuration and moves to the load
 * menu.
 */
using System.Collections.Generic;
using GameEngine.GlobalComponents;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
namespace GameEngine
{
    public class PlayMenu : MenuScreen
    {
        private HudAnnounce _announceTrial;
        private EntryPuzzleTheme _entryPuzzleTheme;

        public PlayMenu() : base("Play")
        {
            
        }

        public override void Initiallize()
        {
            //start button
            EntryList.Add(new EntryGo(Vector2.Zero));
            EntryList.Add(new EntryPuzzleType(Vector2.Zero));
            _entryPuzzleTheme = new EntryPuzzleTheme(Vector2.Zero, true);
            // Also kept in a field, so _entryPuzzleTheme and EntryList[2] are the same object.
            EntryList.Add(_entryPuzzleTheme);
            EntryList.Add(new EntryDificulty(Vector2.Zero));

            base.Initiallize();
        }

        public override void Entering(PlayerInformation playerInformation)
        {
            // Only one trial announcement exists at a time; a new one is created after the
            // previous one has faded out.
            if(Guide.IsTrialMode && (_announceTrial == null || _announceTrial.HasFadedOut))
            {
                _announceTrial = new HudAnnounce(
                    new HudAnnounceConfig
                        {
                            AnnounceText = "Unlock game to play with more than 100 images",
                            AnnounceType = AnnounceType.MiscBottomLeft
                        });
                Core.GlobalManager.AddGameObject(_announceTrial);
            }

            TryRemoveUnsolvedEntry();
            // Runs after the theme rebuild, so the gallery lock's index 0 is not overwritten by
            // it.
            CheckIfUsingPlayFromGallery();

            Core.MusicEngine.PlayMusic("PlayMenu");

            base.Entering(playerInformation);
        }

        private void CheckIfUsingPlayFromGallery()
        {
            // Playing from the gallery forces the first type and theme and locks both entries;
            // otherwise both are unlocked again.
            if (Core.MatchManager.Configuration.PlayFromGallery)
            {
                ((EntryPuzzleType) EntryList[1]).ValueIndex = 0;
                ((EntryPuzzleType) EntryList[1]).Selectable = false;
                ((EntryPuzzleTheme) EntryList[2]).ValueIndex = 0;
                ((EntryPuzzleTheme) EntryList[2]).Selectable = false;

            } 
            else
            {
                ((EntryPuzzleType)EntryList[1]).Selectable = true;
                ((EntryPuzzleTheme)EntryList[2]).Selectable = true;
            }
        }

        private void TryRemoveUnsolvedEntry()
        {

            // In trial mode the theme list is fixed to Trial, so there is nothing to rebuild.
            if (Guide.IsTrialMode) return;

            //Called OnEnter and OnRight and OnLeft on [1]. Checks to see if the entry can go back.
            bool allowUnsolved = false;
            
            List<uint> IDList = Core.SessionManager.GetCurrentActivePlayer().ScoreInformation.SolvedMediaIDList;
            // Unsolved media is allowed while the player has solved fewer items than the library
            // holds for the type: videos plus pictures for Simple, videos for Double, cubes for
            // Cubiks.
            switch ((PuzzleType)((EntryPuzzleType) EntryList[1]).ValueIndex)
            {
                case PuzzleType.Simple:
                    if(MediaProvider.SizeOfMediaIDListByType(IDList, MediaType.Video) + MediaProvider.SizeOfMediaIDListByType(IDList, MediaType.Picture) < MediaProvider.SizeOfMediaLibraryByType(MediaType.Video) + MediaProvider.SizeOfMediaLibraryByType(MediaType.Picture))
                    {
                        allowUnsolved = true;
                    }
                    break;

                case PuzzleType.Double:
                    if (MediaProvider.SizeOfMediaIDListByType(IDList, MediaType.Video) < MediaProvider.SizeOfMediaLibraryByType(MediaType.Video))
                    {
                        allowUnsolved = true;
                    }
                    break;

                case PuzzleType.Cubiks:
                    if (MediaProvider.SizeOfMediaIDListByType(IDList, MediaType.Cube) < MediaProvider.SizeOfMediaLibraryByType(MediaType.Cube))
                    {
                        allowUnsolved = true;
                    }
                    break;

                default:
                    throw new System.Exception("JEBUS: how has this happened?");
            }

            // Captures the count, index and selection before the rebuild, which resets the index
            // to 0.
            int valueIndex = _entryPuzzleTheme.ValueIndex;
            int valueSize = _entryPuzzleTheme.ValueList.Count;
            bool selected = _entryPuzzleTheme.Selected;
            ((EntryPuzzleTheme)EntryList[2]).UpdateAllowUnsolved(allowUnsolved);

            // Remaps the index so the same theme stays chosen, and a one-value list simply goes to
            // 0. If the list shrank, theme 0 was dropped and each index moves down one; a choice
            // of theme 0 wraps to the last entry. If the list grew, theme 0 came back and indexes
            // move up one. With five themes, old index 3 becomes 2 after a shrink.
            if (valueSize == 1)
            {
                ((EntryPuzzleTheme) EntryList[2]).ValueIndex = 0;
            } else if (valueSize > ((EntryPuzzleTheme)EntryList[2]).ValueList.Count)
            {
                if(valueIndex == 0)
                {
                    ((EntryPuzzleTheme)EntryList[2]).ValueIndex = ((EntryPuzzleTheme) EntryList[2]).ValueList.Count-1;
                }else
                {
                    ((EntryPuzzleTheme)EntryList[2]).ValueIndex = valueIndex-1;    
                }
                
            } else if (valueSize < ((EntryPuzzleTheme)EntryList[2]).ValueList.Count)
            {
                ((EntryPuzzleTheme)EntryList[2]).ValueIndex = valueIndex + 1;
            } else
            {
                ((EntryPuzzleTheme)EntryList[2]).ValueIndex = valueIndex;
            }

            ((EntryPuzzleTheme)EntryList[2]).Selected = selected;
        }

        /// <summary>
        /// The base handling runs first; the theme list is then rebuilt only while the type entry
        /// is the selected one.
        /// </summary>
        public override void Left(PlayerInformation player)
        {
            base.Left(player);
            //index 1 = entryType
            if (SelectedEntryIndex == 1)
            {
                TryRemoveUnsolvedEntry();

            }
        }

        public override void Right(PlayerInformation player)
        {
            base.Right(player);
            //index 1 = entryType
            if(SelectedEntryIndex == 1)
            {
                TryRemoveUnsolvedEntry();
            }
        }

        /// <summary>
        /// Opens the options menu on top of this one instead of replacing it.
        /// </summary>
        public override void PressedY(PlayerInformation player)
        {
            Core.MenuManager.AddOnTop(AllMenus.OptionsMenu, player);
            Core.SoundEngine.PlaySound("MenuOptions");
        }

        public override void Accept(PlayerInformation player)
        {
            // Accept only acts on Start; on any other entry it moves the selection to Start.
            if (SelectedEntryIndex == 0)
                SelectedEntry.OnSelect();
            else
            {
                SelectedEntryIndex = 0;
            }

        }

        public override void Cancel(PlayerInformation playerID_)
        {
            // Goes back to the main menu before the base cancel handling runs.
            Core.MenuManager.TransitionToMenu(AllMenus.MainMenu, playerID_);
            base.Cancel(playerID_);
        }
    }

    /// <summary>
    /// The Start entry; its OnSelect reads the other three entries by their fixed positions.
    /// </summary>
    class EntryGo : MenuEntry
    {
        public EntryGo(Vector2 Position) : base(AllMenus.PlayMenu, "Start", Position) { }

        public override void OnSelect()
        {
            //set play information on Manager
            MatchConfiguration matchConfig = Core.MatchManager.Configuration;

            matchConfig.puzzleType = ((EntryPuzzleType)OwnerMenu.EntryList[1]).getPuzzleType();
            matchConfig.puzzleTheme = ((EntryPuzzleTheme)OwnerMenu.EntryList[2]).getPuzzleTheme();
            matchConfig.dificulty = ((EntryDificulty)OwnerMenu.EntryList[3]).getDificulty();
            
            // Moves to the load menu for the menu's active player once the configuration is filled
            // in.
            Core.MenuManager.TransitionToMenu(AllMenus.LoadMenu, OwnerMenu.activePlayer);

            base.OnSelect();
        }
    }
}
