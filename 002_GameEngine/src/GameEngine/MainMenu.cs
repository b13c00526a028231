/*
 * Builds the main menu and its entries, each of which sends the active player to another menu or
 * starts shutdown. The main menu also brings the selection back to the gallery entry when the
 * player returns from the gallery. When the match configuration asks to play from the gallery, it
 * selects and accepts the Play entry on its own. Each frame it adds the unlock entry in trial mode
 * and removes it otherwise. It also opens the sign-in screen for a controller with no signed-in
 * player that presses Start or A.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Xen;
using Microsoft.Xna.Framework.GamerServices;
using Xen.Input.State;
using Microsoft.Xna.Framework.Graphics;

namespace GameEngine
{
    public class MainMenu : MenuScreen
    {
        private EntryUnlock _entryUnlock;
        private global::GameEngine.GlobalComponents.HudAnnounce _unlockAnnounce;
        private bool remindTheGallery = false;
        private bool galleryVisited = false;
        private bool playFromGalleryActivated = false;

        public MainMenu() : base("Main Menu")
        {
        }

        /// <summary>
        /// The order of Add calls fixes the indexes: 0 Play, 1 Gallery, 2 Stats, 3 Music, 4 Exit
        /// and, in trial mode, 5 Unlock. Accept and Update rely on 0 and 1.
        /// </summary>
        public override void Initiallize()
        {
            //Setup the menu entries
            EntryList.Add(new EntryPlaySolo(Vector2.Zero));
            EntryList.Add(new EntryMediaGallery(Vector2.Zero));
            EntryList.Add(new EntryStatsAchievments(Vector2.Zero));
            EntryList.Add(new EntryMusic(Vector2.Zero));
            EntryList.Add(new EntryExit(Vector2.Zero));
            
            // Kept in a field so Update can test for this exact entry and add or remove it.
            _entryUnlock = new EntryUnlock(Vector2.Zero);
            
            
            
            EntryList.Add(_entryUnlock);
            
            base.Initiallize();
        }


        /// <summary>
        /// Choosing index 1 (Gallery) arms the return-to-gallery reminder. The active player is
        /// stored before base.Accept, so anything that call triggers sees this player.
        /// </summary>
        public override void Accept(PlayerInformation player)
        {
            if (SelectedEntryIndex == 1)
            {
                remindTheGallery = true;
                galleryVisited = false;
            }
            Core.MenuManager.ActivePlayer = player;
            activePlayer = player;

            base.Accept(player);
        }


        /// <summary>
        /// Left empty, so backing out of the main menu does nothing.
        /// </summary>
        public override void Cancel(PlayerInformation player)
        {
        }


        public override void PressedY(PlayerInformation player)
        {
            activePlayer = player;
            Core.MenuManager.AddOnTop(AllMenus.OptionsMenu, player);
            Core.SoundEngine.PlaySound("MenuOptions");
        }


        public override void PressedX(PlayerInformation player)
        {
            activePlayer = player;
            Core.MenuManager.AddOnTop(AllMenus.CreditsMenu, player);
            Core.SoundEngine.PlaySound("MenuCredits");
        }

        /// <summary>
        /// Runs when the menu is shown again and marks the gallery as visited. If the player came
        /// back from the gallery with PlayFromGallery set, auto-play is armed for the next Update;
        /// otherwise the flag is cleared so it cannot carry over later.
        /// </summary>
        public override void Entering(PlayerInformation playerInformation)
        {
            base.Entering(playerInformation);
            galleryVisited = true;

            if (Core.MatchManager.Configuration.PlayFromGallery && remindTheGallery)
            {
                playFromGalleryActivated = true;
            }
            else
            {
                Core.MatchManager.Configuration.PlayFromGallery = false;
            }
        }
        
        public override UpdateFrequency Update(UpdateState state)
        {
            PlayerInformation player = Core.SessionManager.GetCurrentActivePlayer();
         
            // Restores the cursor to Gallery once after a return from it. The auto-play check
            // below runs after this, so its index 0 wins when both happen in the same frame.
            if (remindTheGallery && galleryVisited)
            {
              SelectedEntryIndex = 1;
              remindTheGallery = false;
              galleryVisited = false;
            }

            // Accepting index 0 takes the Play path, which leaves the gallery reminder alone. The
            // flag is cleared only once a player is found, so auto-play waits across frames until
            // one exists.
            if (playFromGalleryActivated && player != null)
            {
                SelectedEntryIndex = 0;
                Accept(player);
                playFromGalleryActivated = false;
            }

            //this is used to determine if the unlock the game entry should be on the menu or not
            if(Guide.IsTrialMode)
            {
                if(!EntryList.Contains(_entryUnlock))
                    EntryList.Add(_entryUnlock);
            }
            else
            {
                if(EntryList.Contains(_entryUnlock))
                {
                   // Moves the cursor up before removing a selected unlock entry, so the selection
                   // is not left on an entry that has gone.
                   if(SelectedEntry == _entryUnlock)
                        Up(activePlayer);
                        
                    EntryList.Remove(_entryUnlock);
                }
            }

            CheckSignInRequired(state);
            return base.Update(state);
        }




        /// <summary>
        /// Skips everything while the Guide is open. Otherwise it looks at players One to Four in
        /// turn and, at the first slot without a local player whose Start or A was just released,
        /// asks for a one-pane sign-in that is not limited to online profiles. The break allows at
        /// most one request per frame, and any exception from ShowSignIn is swallowed.
        /// </summary>
        private void CheckSignInRequired(UpdateState state)
        {
            if (Guide.IsVisible)
                return;

            for (PlayerIndex i = PlayerIndex.One; i <= PlayerIndex.Four; ++i)
            {
                PlayerInformation player = Core.SessionManager.GetLocalPlayerByIndex(i);
                if (player != null)
                    continue;

                InputState input = state.PlayerInput[i].InputState;
                if (!input.Buttons.Start.OnReleased && !input.Buttons.A.OnReleased)
                    continue;

                try { Guide.ShowSignIn(1, false); }
                catch { }

                break;
            }
        }
        
    }



    /// <summary>
    /// Like the other entries, it uses OwnerMenu.activePlayer, which MainMenu sets in Accept,
    /// PressedX and PressedY.
    /// </summary>
    class EntryPlaySolo : MenuEntry
    {
        public EntryPlaySolo(Vector2 Position) : base(AllMenus.MainMenu, "Play", Position)
        {
        }


        public override void OnSelect()
        {
            Core.MenuManager.TransitionToMenu(AllMenus.PlayMenu, OwnerMenu.activePlayer);
            base.OnSelect();
        }
    }

    class EntryPlayMulti : MenuEntry
    {
        public EntryPlayMulti(Vector2 Position) : base(AllMenus.MainMenu, "Play Multi", Position)
        {
        }


        /// <summary>
        /// Does nothing beyond the base behaviour.
        /// </summary>
        public override void OnSelect()
        {
            base.OnSelect();
        }
    }

    class EntryOptions : MenuEntry
    {
        public EntryOptions(Vector2 Position) :
            base(AllMenus.MainMenu, "Options", Position)
        {
        }


        public override void OnSelect()
        {
            Core.MenuManager.AddOnTop(AllMenus.OptionsMenu, OwnerMenu.activePlayer);
            base.OnSelect();
        }
    }

    class EntryAchievments : MenuEntry
    {
        /// <summary>
        /// Picks one of the nine titles at random; Next's upper bound is exclusive, so the index
        /// runs 0 to 8. The chosen name is then written to the entry's text.
        /// </summary>
        public EntryAchievments(Vector2 Position)
            : base(AllMenus.MainMenu, "Hall of Fame", Position)
        {
            //Change the title of the achievments by rolling some choice dice
            List<string> titleList = new List<string>();
            titleList.Add("Prestige");
            titleList.Add("Respect");
            titleList.Add("Kudoz");
            titleList.Add("Luck");
            titleList.Add("Awesomeness");
            titleList.Add("Awesometer");
            titleList.Add("How addicted are you?");

            titleList.Add("Fame");
            titleList.Add("Most wanted list");
            Name = titleList[MyMathHelper.Random.Next(0, titleList.Count)];
            _entryText.SetText(MenuStringManager.StringProcess(Name));
        }


        public override void OnSelect()
        {
            // Passes the randomly chosen title on, so the achievements menu shows the same name as
            // the entry.
            AllMenus.AchievementsMenu.Name = Name;
            Core.MenuManager.AddOnTop(AllMenus.AchievementsMenu, OwnerMenu.activePlayer);
            base.OnSelect();
        }
    }

    class EntryCredits : MenuEntry
    {
        public EntryCredits(Vector2 Position) :
            base(AllMenus.MainMenu, "Credits", Position)
        {
        }


        public override void OnSelect()
        {
            Core.MenuManager.AddOnTop(AllMenus.CreditsMenu, OwnerMenu.activePlayer);
            base.OnSelect();
        }
    }

    class EntryMediaGallery : MenuEntry
    {
        public EntryMediaGallery(Vector2 Position)
            : base(AllMenus.MainMenu, "Gallery", Position)
        {
        }


        public override void OnSelect()
        {
            // Sets the Gallery puzzle type on the configuration before moving to the load menu.
            MatchConfiguration c = Core.MatchManager.Configuration;
            c.puzzleType = PuzzleType.Gallery;
            Core.MenuManager.TransitionToMenu(AllMenus.LoadMenu, OwnerMenu.activePlayer);
            base.OnSelect();
        }
    }

    class EntryStatistics : MenuEntry
    {
        public EntryStatistics(Vector2 Position)
            : base(AllMenus.MainMenu, "Statistics", Position)
        {
        }


        public override void OnSelect()
        {
            Core.MenuManager.AddOnTop(AllMenus.StatisticsMenu, OwnerMenu.activePlayer);
            base.OnSelect();
        }
    }

    class EntryStatsAchievments : MenuEntry
    {
        public EntryStatsAchievments(Vector2 Position) : base(AllMenus.MainMenu, "Stats", Position)
        {
        }


        public override void OnSelect()
        {
            // The same load-menu route as the gallery, but with the Stats puzzle type.
            MatchConfiguration c = Core.MatchManager.Configuration;
            c.puzzleType = PuzzleType.Stats;

            Core.MenuManager.TransitionToMenu(AllMenus.LoadMenu, OwnerMenu.activePlayer);

            base.OnSelect();
        }
    }

    class EntryMusic : MenuEntry
    {
        public EntryMusic(Vector2 Position) :
            base(AllMenus.MainMenu, "Music", Position)
        {
        }


        public override void OnSelect()
        {
            Core.MenuManager.AddOnTop(AllMenus.MusicMenu, OwnerMenu.activePlayer);
            base.OnSelect();
        }
    }

    class EntryExit : MenuEntry
    {
        public EntryExit(Vector2 Position) :
            base(AllMenus.MainMenu, "Exit", Position)
        {
        }


        /// <summary>
        /// Runs the base selection first, then starts engine shutdown.
        /// </summary>
        public override void OnSelect()
        {
            base.OnSelect();
            Core.StartShutdown();
        }
    }

    class EntryUnlock : MenuEntry
    {
        public EntryUnlock(Vector2 Position) :
            base(AllMenus.MainMenu, "Unlock Game", Position)
        {
        }

        /// <summary>
        /// Only in the list while Guide.IsTrialMode is true, as MainMenu.Update enforces.
        /// </summary>
        public override void OnSelect()
        {

            Core.MenuManager.TransitionToMenu(AllMenus.UnlockMenu, OwnerMenu.activePlayer);
            base.OnSelect();
        }
    }
}
