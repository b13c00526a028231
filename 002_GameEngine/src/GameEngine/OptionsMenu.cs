/*
 * Builds the options screen and moves settings between the player's stored options and the menu
 * entries. Entering loads each entry from activePlayer.Options, Accept writes the values back,
 * saves and closes the menu, and Cancel restores the stored options; both then resume a paused
 * Gallery or Stats match. Accept and Entering address entries by fixed index, so they depend on
 * the add order in Initiallize. Update watches the storage-device state to keep the pad HUD
 * buttons current.
 */
using System;
using Microsoft.Xna.Framework;
using Xen;


namespace GameEngine
{
    public class OptionsMenu : MenuScreen
    {
        public OptionsMenu() 
            : base("Options")
        { }
        public override void Initiallize()
        {
            // The index order here is what Accept and Entering rely on: 0 is the playlist and 8 is
            // reset tutorials.
            EntryList.Add(new EntryPlaylist(Vector2.Zero));
            EntryList.Add(new EntryMusicMode(Vector2.Zero));
            EntryList.Add(new EntryMusicVolume(Vector2.Zero));
            EntryList.Add(new EntryEffectsVolume(Vector2.Zero));
            EntryList.Add(new EntryShowTime(Vector2.Zero));
            EntryList.Add(new EntryShowMoves(Vector2.Zero));
            EntryList.Add(new EntryShowButtons(Vector2.Zero));

            EntryList.Add(new EntryShowMusicAnnounce(Vector2.Zero));
            EntryList.Add(new EntryResetTutorials(Vector2.Zero));
            // Only on low resolution is a tenth entry added, at index 9, which opens the
            // controller layout.
            if(Core.GraphicsEngine.IsLowResolution)
                EntryList.Add(new EntryShowControlerLayout(Vector2.Zero));

            base.Initiallize();
        }

        private bool _wasNotUsingStorage;

        public override void Accept(PlayerInformation player)
        {
            base.Accept(player);

            // On low resolution index 9 is the controls entry; accepting there neither saves nor
            // closes the menu.
            if (Core.GraphicsEngine.IsLowResolution && SelectedEntryIndex == 9)
            {
                //ignore it
            }
            else
            {
                //save changes...                
                activePlayer.Options.preferredPlaylist = ((EntryPlaylist)EntryList[0]).CurrentValue;
                // The mode index is cast straight to PlayMode, so the value order in
                // EntryMusicMode must match that enum.
                activePlayer.Options.MusicPlayMode = (PlayMode)((EntryMusicMode)EntryList[1]).ValueIndex;
                activePlayer.Options.MusicVolume = ((EntryMusicVolume)EntryList[2]).Value;
                activePlayer.Options.EffectsVolume = ((EntryEffectsVolume)EntryList[3]).Value;
                activePlayer.Options.showTime = ((EntryShowTime)EntryList[4]).Value;
                activePlayer.Options.showMoves = ((EntryShowMoves)EntryList[5]).Value;
                activePlayer.Options.showButtons = ((EntryShowButtons)EntryList[6]).Value;
                activePlayer.Options.showMusicAnnounce = ((EntryShowMusicAnnounce)EntryList[7]).Value;

               

                // Turning the reset on clears all five seen flags and replays the welcome announce
                // before the options are saved.
                if (((EntryResetTutorials)EntryList[8]).Value)
                {
                    activePlayer.Options.HasSeenTutorial = false;
                    activePlayer.Options.HasSeenFlipTutorial = false;
                    activePlayer.Options.HasSeenSongChange = false;
                    activePlayer.Options.HasSeenPlaylistChange = false;
                    activePlayer.Options.HasSeenGallery = false;

                    activePlayer.AnnounceWelcome();
                }


                // Saved before the menu is removed from the stack and before any match is resumed.
                activePlayer.SaveOptions();
                Core.MenuManager.RemoveFromTop();

                //see if the options are apllied in a Gallery/Hanzi or Progress/Katana game
                CheckIfOptionsInMiddleGallery(player);
            }            
        }

        public override void Cancel(PlayerInformation player)
        {
            base.Cancel(player);
            //restores previous playerOptions
           activePlayer.Options.SetPlayerOptions();                        
            //see if the options are apllied in a Gallery/Hanzi or Progress/Katana game
           CheckIfOptionsInMiddleGallery(player);
        }

        public override void PressedX(PlayerInformation playerInformation)
        {
            // The pending check keeps repeated presses from stacking device requests while one is
            // still open.
            if (Core.StorageManager.NotUsingStorageDevice && Core.StorageManager.AreDeviceRequestsPending == false)
            {
                Core.StorageManager.CreateSharedDevice();
            }
            base.PressedX(playerInformation);
        }

        public override void Entering(PlayerInformation playerInformation)
        {
            Core.GlobalManager.GamePadHud.UpdateOptionskButtons();
            // Snapshot that Update compares against, to spot a storage device being gained or lost
            // while the menu is open.
            _wasNotUsingStorage = Core.StorageManager.NotUsingStorageDevice;
            Core.MusicEngine.PlayMusic("OptionsMenu");
            // The entries are filled after the base call. Playlists are reloaded before
            // CurrentValue is set so the preferred title is in the list, and the reset entry is
            // forced back to No on every entry.
            base.Entering(playerInformation);

            //we store the playlist chosen by the player
            //so when he enters the menu again its remembered
            ((EntryPlaylist)EntryList[0]).UpdatePlaylists();
            ((EntryPlaylist)EntryList[0]).CurrentValue = activePlayer.Options.preferredPlaylist;
            ((EntryMusicMode)EntryList[1]).ValueIndex = (int) activePlayer.Options.MusicPlayMode;
            ((EntryMusicVolume)EntryList[2]).Value = activePlayer.Options.MusicVolume;
            ((EntryEffectsVolume)EntryList[3]).Value = activePlayer.Options.EffectsVolume;
            ((EntryShowTime)EntryList[4]).Value = activePlayer.Options.showTime;
            ((EntryShowMoves)EntryList[5]).Value = activePlayer.Options.showMoves;
            ((EntryShowButtons)EntryList[6]).Value = activePlayer.Options.showButtons;
            ((EntryShowMusicAnnounce)EntryList[7]).Value = activePlayer.Options.showMusicAnnounce;

            ((EntryResetTutorials)EntryList[8]).Value = false;
        }
        /*
         * If we're doing a Gallery/Hanzi or Stats/Katana match,
         * and the player enters the options menu we'll pause him
         * so he cant cheat without beating the clock? or retrying until there were no wrong key presses
         * We need to resume him when he's done.
         */
        private void CheckIfOptionsInMiddleGallery(PlayerInformation playerInformation)
        {
            // Only Gallery and Stats matches are resumed, and only while a match is in progress;
            // other puzzle types are left as they are.
            if ((Core.MatchManager.Configuration.puzzleType == PuzzleType.Gallery ||
                Core.MatchManager.Configuration.puzzleType == PuzzleType.Stats) &&
                Core.MatchManager.MatchState != MatchStateInfo.NotInMatch)
            {
                //resume him
                Core.MatchManager.ResumeMatch();
            }

        }

        public override UpdateFrequency Update(UpdateState state)
        {
            // The ! applies to _wasNotUsingStorage first, so this is true only when the current
            // state differs from the snapshot: true before and false now gives false == false.
            if (!_wasNotUsingStorage == Core.StorageManager.NotUsingStorageDevice)
            {               
                _wasNotUsingStorage = Core.StorageManager.NotUsingStorageDevice;
                // The HUD is refreshed only on a change, not every frame.
                Core.GlobalManager.GamePadHud.UpdateOptionskButtons();                
            }

            return base.Update(state);
        }
    }
}
