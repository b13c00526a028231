/*
 * Holds one signed-in gamer's options, score and achievements, and moves them between memory and
 * that player's storage through Core.StorageManager under the names PlayerOptions, PlayerScore and
 * PlayerAchievements. DeviceWasSelected starts the three loads. Each load callback merges or
 * replaces the in-memory data, schedules a delayed save if something was loaded and its flag was
 * set, and then clears that flag. UpdateInfo updates the score, then the achievements from it, and
 * queues both saves. The options callback also applies options and shows first-run announcements
 * for the active player.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using GameEngine.Achievements;
using Microsoft.Xna.Framework.GamerServices;
using GameEngine.GlobalComponents;

namespace GameEngine 
{
    public class PlayerInformation
    {
        public bool IsSignedIn = false;
        public bool HasStorageDevice = false;
        public PlayerScore ScoreInformation;
        public PlayerOptions Options;
        public AchievementsInformation Achievements;
        public Team Team = null;
		public readonly SignedInGamer _signedInGamer;
        public List<Vibe> VibeList;
        public bool FirstOptionsLoadDone = false;
        private bool _requiresOptionsSave = false;
        private bool _requiresScoreSave = false;
        private bool _requiresAchievementsSave = false;

        public string GamerTag { get { return _signedInGamer.Gamertag; } }
        public PlayerIndex PlayerIndex { get { return _signedInGamer.PlayerIndex; } }
        public bool IsLocal
        {
            get { return true; }
        }

		public PlayerInformation(SignedInGamer signedInGamer)
		{
			_signedInGamer = signedInGamer;
			IsSignedIn = true;

			// Gives the gamer object a back-reference to this instance through its Tag.
			signedInGamer.Tag = this;

            Options = new PlayerOptions();

            Achievements = new AchievementsInformation(this);

            ScoreInformation = new PlayerScore();


            VibeList = new List<Vibe>(16);
            Team = null;

		}
			
		private SignedInGamer GetSignedInGamerByGamertag(string gamertag)
		{
			// Returns null when no signed-in gamer has that gamertag.
			foreach (SignedInGamer signedInPlayer in SignedInGamer.SignedInGamers)
			{
				if (signedInPlayer.Gamertag == gamertag)
					return signedInPlayer;
			}
			return null;
		}
        
        public void UpdateInfo(List<uint> usedMediaId, double timeTakenInMinutes, bool puzzleSolved, int hintsCounter, long movesPerformed, PuzzleType puzzleType, Dificulty dificulty)
        {
            ScoreInformation.UpdateScore(usedMediaId, puzzleType, timeTakenInMinutes, dificulty, puzzleSolved, hintsCounter, movesPerformed);

            // Achievements are evaluated after the score update so they see the new totals.
            Achievements.UpdateAchievements(ScoreInformation);


            DelayedSaveScore();
            DelayedSaveAchievements();
        }

        public void DeviceWasSelected()
        {
            LoadOptions();
            LoadScore();
            LoadAchievements();

            // The load callbacks read and then clear these flags; a callback schedules a save only
            // when its flag is still set and something was loaded.
            _requiresOptionsSave = true;
            _requiresScoreSave = true;
            _requiresAchievementsSave = true;
            HasStorageDevice = true;
        }
        #region OPTIONS
        public void SaveOptions()
        {
            Core.StorageManager.BeginPlayerSave("PlayerOptions", Options, null, null, PlayerIndex);
            Options.SetPlayerOptions();
        }

        public void DelayedSaveOptions()
        {
            Core.StorageManager.BeginDelayedPlayerSave("PlayerOptions", Options, null, null, PlayerIndex);
            Options.SetPlayerOptions();
        }

        public void LoadOptions()
        {
            // Options.GetType() gives the type the storage layer loads into; the result arrives in
            // LoadOptionsFinished.
            Core.StorageManager.BeginPlayerLoad("PlayerOptions", Options.GetType(), LoadOptionsFinished, null, PlayerIndex);
        }

        private void LoadOptionsFinished(LoadState loadstate)
        {
            if (loadstate.LoadedObject != null)
            {
                PlayerOptions buff = (PlayerOptions)loadstate.LoadedObject;

                // The first load replaces the default options wholesale; any later load merges
                // into the options already in use.
                if (FirstOptionsLoadDone)
                {
                    Options.Merge(buff);
                }
                else
                {
                    Options = buff;

                    // Repeat One is not kept because in-game this mode is used sometimes and never turned off because of other behavior
                    if (Options.MusicPlayMode == PlayMode.RepeatOne)
                        Options.MusicPlayMode = PlayMode.Shuffle;
                }

                // Only the active player's options are pushed into the game; the other players'
                // options are just kept.
                if (Core.MenuManager.ActivePlayer == this)
                {
                    // updates the actual options with the loaded ones
                    Options.SetPlayerOptions();
                }

                if (_requiresOptionsSave)
                {
                    DelayedSaveOptions();
                }
            }

            // Cleared even when nothing was loaded, so a later load of the same data will not
            // trigger a save.
            _requiresOptionsSave = false;

            // Runs the welcome check once the stored HasSeenWelcome value, if any, is in place.
            FirstOptionsLoadDone = true;
            AnnounceWelcome();
        }

        public void AnnounceWelcome()
        {
            //________ Welcome Message / Not only announce the song change feature
            if (!Options.HasSeenWelcome && Core.MenuManager.ActivePlayer == this)
            {
                // Shown once per player, because HasSeenWelcome is set and saved below; the
                // song-change hint waits 8.5 s, until after this 7-second announcement.
                HudAnnounce hudAnnounce = new HudAnnounce(new HudAnnounceConfig()
                {
                    AnnounceText = "Welcome to a simple puzzle game",
                    AnnounceType = AnnounceType.MiscBottomLeft,
                    AnnounceTime = 7f,
                });
                Core.GlobalManager.AddGameObject(hudAnnounce);
                Core.Helpers.Invoker.DelayedInvoke(8.5f, Core.MusicEngine.AnnounceSongChangeButton);
                Options.HasSeenWelcome = true;
                DelayedSaveOptions();
            }
            //________ Just announce the song change feature
            else if (!Options.HasSeenSongChange && Core.MenuManager.ActivePlayer == this)
            {
                // This branch does not set HasSeenSongChange, so the hint is scheduled on every
                // call until something else sets it.
                Core.Helpers.Invoker.DelayedInvoke(2.5f, Core.MusicEngine.AnnounceSongChangeButton);
            }
        }
        #endregion

        #region ACHIEVEMENTS
        public void SaveAchievements()
        {
            Core.StorageManager.BeginPlayerSave("PlayerAchievements", Achievements, null, null, PlayerIndex);
        }

        public void DelayedSaveAchievements()
        {
            Core.StorageManager.BeginDelayedPlayerSave("PlayerAchievements", Achievements, null, null, PlayerIndex);
        }

        public void LoadAchievements()
        {
            Core.StorageManager.BeginPlayerLoad("PlayerAchievements", Achievements.GetType(), LoadAchievementsFinished, null, PlayerIndex);
        }

        private void LoadAchievementsFinished(LoadState loadstate)
        {
            if (loadstate.LoadedObject != null)
            {
                AchievementsInformation buff = (AchievementsInformation)loadstate.LoadedObject;

                // Loaded achievements are merged into the existing instance rather than replacing
                // it, and the instance is then pointed back at this player.
                Achievements.Merge(buff);

                Achievements.Player = this;
                Achievements.SetCodePlayer(this);

                if (_requiresAchievementsSave)
                {
                    DelayedSaveAchievements();
                }
            }

            _requiresAchievementsSave = false;
        }


        #endregion

        #region SCORE
        public void SaveScore()
        {
            Core.StorageManager.BeginPlayerSave("PlayerScore", ScoreInformation, null, null, PlayerIndex);
        }

        public void DelayedSaveScore()
        {
            Core.StorageManager.BeginDelayedPlayerSave("PlayerScore", ScoreInformation, null, null, PlayerIndex);
        }

        public void LoadScore()
        {
            Core.StorageManager.BeginPlayerLoad("PlayerScore", ScoreInformation.GetType(), LoadScoreFinished, null, PlayerIndex);
        }

        private void LoadScoreFinished(LoadState loadstate)
        {
            if (loadstate.LoadedObject != null)
            {
                PlayerScore buff = (PlayerScore)loadstate.LoadedObject;
                
                // Local scores are merged first so the shared table receives the combined list.
                ScoreInformation.Merge(buff);

                // at this point all local scores are correct. now try to merge it to the shared scores

                bool isScoreChanged = Core.SharedScoreManager.MergePlayerScores(ScoreInformation.ScoreList, GamerTag);

                if (isScoreChanged)
                {
                    // The shared table is written only when the merge changed it.
                    Core.SharedScoreManager.SaveSharedScore();
                }
                                
                if (_requiresScoreSave)
                {
                    DelayedSaveScore();
                }
            }

            _requiresScoreSave = false;
        }
        #endregion
    }
}
