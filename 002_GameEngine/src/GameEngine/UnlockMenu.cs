/*
 * Trial-mode unlock screen. Entering remembers the active player, fades out running announces,
 * refreshes the unlock buttons and records whether trial time had already ended. It also builds
 * the text entries on first use and announces the end of trial time when it has ended. Update
 * rebuilds the entries if trial time runs out while the screen is open. Once the game is no longer
 * in trial mode, Update restores the remembered player, shows a thank-you announce and leaves the
 * screen once per entering. Pressing X tries to open the marketplace, and Cancel quits once trial
 * time is over and returns to the main menu otherwise.
 */
using GameEngine.GlobalComponents;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Xen;

namespace GameEngine
{
    //-------------------------------------------------------------------------
    public class UnlockMenu : MenuScreen
    {
        private HudAnnounce _announceThanks;
        /// <summary>
        /// Active player at the time the screen was entered; Update restores it as the active
        /// player after a purchase.
        /// </summary>
        private PlayerInformation _oldActivePlayer;
        public UnlockMenu()
            : base("Unlock Menu")
        {

        }

        private HudAnnounce _unlockAnnounce;
        private HudAnnounce _timeAnnounce;
        /// <summary>
        /// Whether trial time had already ended at entering; Update compares against it to notice
        /// the trial ending while the screen is shown.
        /// </summary>
        private bool _wasTrialTimeOver = false;
        /// <summary>
        /// Guards the purchase branch in Update so the thank-you and the transition happen once per
        /// entering.
        /// </summary>
        private bool _hasStartedTransition = false;

        public override void Initiallize()
        {
            base.Initiallize();
        }

        public override void Entering(PlayerInformation player)
        {
            _oldActivePlayer = Core.MenuManager.ActivePlayer;
            Core.GlobalManager.FadeOutAnnounces();
            _hasStartedTransition = false;

            Core.GlobalManager.GamePadHud.UpdateUnlockButtons();

            _wasTrialTimeOver = TrialTimeComponent.HasTrialTimeEnded();

            // Entries are built only on the first entering; later visits reuse them.
            if (EntryList.Count == 0)
                CreateEntries();

            if (TrialTimeComponent.HasTrialTimeEnded())
                AnnounceTrialTimeEnded();

            base.Entering(player);
        }

        private void CreateEntries()
        {
            // On low resolution the two messages are left out and only one blank is added, without
            // clearing the list. Otherwise the list is cleared and rebuilt, with blanks spacing
            // out the two messages.
            if (Core.GraphicsEngine.IsLowResolution)
            {
                EntryList.Add(new EntryUnlockBlank(Vector2.Zero, " "));
            }
            else
            {
                EntryList.Clear();
                EntryList.Add(new EntryUnlockBlank(Vector2.Zero, " "));
                EntryList.Add(new EntryUnlockBlank(Vector2.Zero, " "));

                EntryList.Add(new EntryUnlockInfo(Vector2.Zero, "thank you for\n trying the game"));

                EntryList.Add(new EntryUnlockBlank(Vector2.Zero, " "));
                EntryList.Add(new EntryUnlockBlank(Vector2.Zero, " "));

                EntryList.Add(new EntryUnlockInfo(Vector2.Zero, "consider unlocking\n the full game"));
            }
        }

        public override UpdateFrequency Update(UpdateState state)
        {
            // Trial time ended while this screen was open, so the entries are built again.
            if (!_wasTrialTimeOver && TrialTimeComponent.HasTrialTimeEnded())
            {
                CreateEntries();
            }

            if (!Guide.IsTrialMode)
            {
                if (!_hasStartedTransition)
                {
                    // Both the menu's own activePlayer and the manager's active player are set
                    // back to the player captured on entering.
                    activePlayer = _oldActivePlayer;
                    Core.MenuManager.ActivePlayer = _oldActivePlayer;

                    // announce thank

                    string announceText = "Thank you for purchasing the Game, we hope you enjoy it!";
                    _announceThanks = new HudAnnounce(new HudAnnounceConfig { AnnounceText = announceText, AnnounceType = AnnounceType.MiscBottomLeft });
                    Core.GlobalManager.AddGameObject(_announceThanks);

                    // A purchase made from the pause state resumes the match; from anywhere else
                    // it goes to the main menu.
                    if (Core.GameStateManager.CurrentGameState == GameState.Pause)
                    {
                        Core.MatchManager.ResumeMatch();
                    }
                    else
                    {
                        Core.MenuManager.TransitionToMenu(AllMenus.MainMenu, null);
                    }
                    _hasStartedTransition = true;
                }
            }

            return base.Update(state);
        }

        public override void Accept(PlayerInformation player)
        {
            activePlayer = player;
        }

        /// <summary>
        /// Once trial time is over, Cancel shuts the game down; before that it returns to the main
        /// menu with this player.
        /// </summary>
        public override void Cancel(PlayerInformation player)
        {
            activePlayer = player;
            if (TrialTimeComponent.HasTrialTimeEnded())
            {
                Core.StartShutdown();
            }
            else
                Core.MenuManager.TransitionToMenu(AllMenus.MainMenu, activePlayer);
        }

        public override void PressedX(PlayerInformation playerInformation)
        {
            activePlayer = playerInformation;
            PurchaseGame();
        }

        public override void PressedY(PlayerInformation playerInformation)
        {
        }

        public override void Up(PlayerInformation player)
        {
        }

        public override void Down(PlayerInformation palyer)
        {
        }

        public override void Left(PlayerInformation player)
        {
        }

        public override void Right(PlayerInformation player)
        {
        }

        /// <summary>
        /// Opens the marketplace for the active player's controller when that signed-in profile may
        /// buy content. Otherwise any trial-time announce still showing is faded out, and a refusal
        /// naming the gamer tag is shown only if no earlier refusal is still visible, so repeated
        /// presses do not stack announces.
        /// </summary>
        private void PurchaseGame()
        {
            if (Gamer.SignedInGamers[activePlayer.PlayerIndex].Privileges.AllowPurchaseContent)
            {
                Guide.ShowMarketplace(activePlayer.PlayerIndex);
            }
            else
            {

                if (_timeAnnounce != null && !_timeAnnounce.HasFadedOut)
                {
                    _timeAnnounce.ForceFadeOut();
                }
                if (_unlockAnnounce == null || _unlockAnnounce.HasFadedOut)
                {
                    string announceText = "Sorry, your profile (" + activePlayer.GamerTag + ") doesn't allow you to purchase content";
                    _unlockAnnounce = new HudAnnounce(new HudAnnounceConfig { AnnounceText = announceText, AnnounceType = AnnounceType.MiscCenterLeft });
                    Core.GlobalManager.AddGameObject(_unlockAnnounce);
                }
            }
        }

        private void AnnounceTrialTimeEnded()
        {
            // Kept in _timeAnnounce so PurchaseGame can fade it out before showing its own
            // announce.
            _timeAnnounce = new HudAnnounce(new HudAnnounceConfig { AnnounceText = "Trial time has ended", AnnounceType = AnnounceType.MiscBottomLeft });
            Core.GlobalManager.AddGameObject(_timeAnnounce);
        }
    }

    //--------------------------------------------------------------------------------------
    // EntryUnlockInfo
    //--------------------------------------------------------------------------------------
    class EntryUnlockInfo : MenuEntry
    {
        /// <summary>
        /// Static text: it is not selectable, its frame is hidden, and its disabled and selected
        /// colors equal the default so it never changes look.
        /// </summary>
        public EntryUnlockInfo(Vector2 position, string info)
            : base(AllMenus.UnlockMenu, info, position)
        {
            Selectable = false;
            DisabledColor = DefaultColor;

            SelectedColor = DefaultColor;

            _entryFrame.IsVisible = false;
        }
    }


    //--------------------------------------------------------------------------------------
    // EntryUnlockBlank
    //--------------------------------------------------------------------------------------
    class EntryUnlockBlank : MenuEntry
    {
        /// <summary>
        /// Same setup as EntryUnlockInfo, used for empty spacing lines.
        /// </summary>
        public EntryUnlockBlank(Vector2 position, string info)
            : base(AllMenus.UnlockMenu, info, position)
        {
            Selectable = false;
            DisabledColor = DefaultColor; 

            SelectedColor = DefaultColor;

            _entryFrame.IsVisible = false;
        }
    }

    //--------------------------------------------------------------------------------------
    // EntryUnlockGame
    //--------------------------------------------------------------------------------------
    class EntryUnlockGame : MenuEntry
    {
        private HudAnnounce _unlockAnnounce;

        public EntryUnlockGame(Vector2 position)
            : base(AllMenus.UnlockMenu, "unlock full game", position)
        {
        }

        /// <summary>
        /// Same purchase check as PurchaseGame but keyed to the owner menu's active player, and
        /// without fading the trial-time announce.
        /// </summary>
        public override void OnSelect()
        {
            if (Gamer.SignedInGamers[OwnerMenu.activePlayer.PlayerIndex].Privileges.AllowPurchaseContent)
            {
                Guide.ShowMarketplace(OwnerMenu.activePlayer.PlayerIndex);
            }
            else
            {
                if (_unlockAnnounce == null || _unlockAnnounce.HasFadedOut)
                {
                    string announceText = "Sorry, your profile (" + OwnerMenu.activePlayer.GamerTag + ") doesn't allow you to purchase content";
                    _unlockAnnounce = new HudAnnounce(new HudAnnounceConfig { AnnounceText = announceText, AnnounceType = AnnounceType.MiscCenterLeft });
                    Core.GlobalManager.AddGameObject(_unlockAnnounce);
                }
            }
            base.OnSelect();
        }
    }

    //--------------------------------------------------------------------------------------
    // EntryUnlockContinue
    //--------------------------------------------------------------------------------------
    class EntryUnlockContinue : MenuEntry
    {
        public EntryUnlockContinue(Vector2 position)
            : base(AllMenus.UnlockMenu, "keep playing", position)
        {
        }

        public override void OnSelect()
        {
            Core.MenuManager.TransitionToMenu(AllMenus.MainMenu, OwnerMenu.activePlayer);
            base.OnSelect();
        }
    }

    //--------------------------------------------------------------------------------------
    // EntryUnlockQuit
    //--------------------------------------------------------------------------------------
    class EntryUnlockQuit : MenuEntry
    {
        public EntryUnlockQuit(Vector2 position)
            : base(AllMenus.UnlockMenu, "quit game", position)
        {
        }

        public override void OnSelect()
        {
            // Calls the engine's Shutdown directly, whereas Cancel goes through
            // Core.StartShutdown.
            Core.GameEngine.Shutdown();
            base.OnSelect();
        }
    }
}
