using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Graphics;
using Xen;
using Xen.Ex.Graphics2D;
using Xen.Camera;
using Xen.Graphics;
using Xen.Ex.Graphics;
using Xen.Input.State;
using Microsoft.Xna.Framework.GamerServices;
using GameEngine.GlobalComponents;
using Xen.Threading;

namespace GameEngine
{
    /// <summary>
    /// Drives XNA MediaPlayer for game and media-library playlists: fades, Back-button song and
    /// playlist switching, HUD announcements and intro/warm-up playback. Update runs at 30 Hz, and
    /// every step below counts those ticks.
    /// </summary>
    public class MusicEngine : IUpdate, IContentOwner
    {
        List<GamePlaylist> _playlists;
        Dictionary<String, GameMusic> _musicDictionary;
        GamePlaylist _activePlaylist;
        GameMusic _activeMusic;
        float _musicVolume;
        bool _isEnabled;
        public PlayMode MusicPlayMode;
        bool _hasInputChangedPlaylist;
        bool _doAnnouncePlaylist;

        HudAnnounce _lastMusicHudAnnounce;

        enum FadeState { None, FadeIn, FadeOut, Shutdown }

        FadeState _fadeState;
        float _fadeVolumeFactor;
        string _selectedPlaylistTitle;
        // MediaLibrary
        MediaLibraryLoader _mediaLoader;
        WaitCallback _mediaLoaderWaitCallback;

        int _counter = 0;

        /// <summary>
        /// A volume of 0 pauses playback and any positive volume resumes it. The player volume is
        /// always the fade factor times this value.
        /// </summary>
        public float MusicVolume
        {
            get { return _musicVolume; }
            set
            {
                _musicVolume = value;
                IsEnabled = _musicVolume > 0;
                MediaPlayer.Volume = _fadeVolumeFactor * _musicVolume;
            }
        }

        // Intro vars
        float _introVolume;
        float _introTargetVolume;
        bool _isWarmUp;
        bool _isWarmUpEnding;

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                // MediaPlayer is only called on a real on/off change, so setting the same state
                // twice does nothing.
                if (value && !_isEnabled)
                    MediaPlayerResume();
                else if (!value && _isEnabled)
                    MediaPlayerPause();
                _isEnabled = value;
            }
        }

        public bool IsPlaying { get { return MediaPlayer.State == MediaState.Playing; } }
        public bool HasStarted { get { return MediaPlayer.State != MediaState.Stopped; } }

        public MusicEngine()
        {
            _fadeVolumeFactor = 1.0f;
            _isEnabled = true;

            // With repeat and shuffle off, a finished song stops the player. ActiveSongChanged
            // then lets this engine pick the next song by MusicPlayMode.
            MediaPlayer.IsRepeating = false;
            MediaPlayer.IsShuffled = false;
            MediaPlayer.ActiveSongChanged += new EventHandler<EventArgs>(MediaPlayerActiveSongChanged);

            _musicDictionary = new Dictionary<string, GameMusic>();
            _playlists = new List<GamePlaylist>();
        }

        /// <summary>
        /// Songs are loaded before playlists because playlists look them up by MusicId. An unknown
        /// id or a duplicate MusicId throws. The library must contain at least one playlist.
        /// </summary>
        public void LoadContent(ContentState state)
        {
            MusicLibrary lib = state.Load<MusicLibrary>("PuzzleMusicLibrary");

            // Load musics
            List<MusicInfo> tempListM = lib.Musics;
            _musicDictionary = new Dictionary<string, GameMusic>(tempListM.Count);
            Song tempSong;
            GameMusic tempGameMusic;
            foreach (MusicInfo mInfo in tempListM)
            {
                tempSong = state.Load<Song>("Music//" + mInfo.MusicId);
                tempGameMusic = new GameMusic(mInfo, tempSong);
                _musicDictionary.Add(tempGameMusic.MusicId, tempGameMusic);
            }

            // Load playlists
            List<PlaylistInfo> tempListP = lib.Playlists;
            _playlists = new List<GamePlaylist>(tempListP.Count);
            List<GameMusic> tMusicList;
            GamePlaylist tempPlaylist;
            foreach (PlaylistInfo pInfo in tempListP)
            {
                tMusicList = new List<GameMusic>(pInfo.MusicIdList.Count);
                foreach (String mId in pInfo.MusicIdList)
                {
                    tMusicList.Add(_musicDictionary[mId]);
                }
                tempPlaylist = new GamePlaylist(pInfo.Name, tMusicList);
                _playlists.Add(tempPlaylist);
            }

            _activePlaylist = _playlists[0]; // Play 1st playlist
            _activeMusic = _activePlaylist.GetFirstMusic(MusicPlayMode);
            _doAnnouncePlaylist = true;

            // Media-library playlists are appended after the game playlists, so game playlists
            // keep indices from 0. Index 0 is used for the start, the warm-up and the intro.
            StartMediaLibraryLoad(false);

            // Re-applies a title chosen before loading, since media-library playlists only exist
            // from this point.
            if (_selectedPlaylistTitle != null)
                SelectPlaylistWithTitle(_selectedPlaylistTitle);
        }

        bool _hasMediaLibraryLoaded = false;
        public bool HasMediaLibraryLoaded { get { return _hasMediaLibraryLoaded; } }
        private void StartMediaLibraryLoad(bool async)
        {
            _mediaLoader = new MediaLibraryLoader();

            if (async)
            {
                _mediaLoaderWaitCallback = Core.GameEngine.ThreadPool.QueueTask(_mediaLoader, null);
            }
            else
            {
                _mediaLoader.PerformAction(null);
                if (_mediaLoader.MediaPlaylists != null && _mediaLoader.MediaPlaylists.Count > 0)
                {
                    _playlists.Capacity = _playlists.Count + _mediaLoader.MediaPlaylists.Count;
                    _playlists.AddRange(_mediaLoader.MediaPlaylists.ToArray());
                }
                _mediaLoader = null;
                _hasMediaLibraryLoaded = true;
            }
        }
        private void UpdateMediaLibraryLoader()
        {
            // The async load is polled each update and merged once its task reports completion.
            if (_mediaLoader != null)
            {
                if (_mediaLoaderWaitCallback.TaskComplete)
                {
                    _playlists.Capacity = _playlists.Count + _mediaLoader.MediaPlaylists.Count;
                    _playlists.AddRange(_mediaLoader.MediaPlaylists.ToArray());
                    _mediaLoader = null;
                    _hasMediaLibraryLoaded = true;
                }
            }
        }

        public void Initiallize()
        {
            Core.LoaderManager.SynchronousLoadContent(this, Core.GameEngine.Content);
        }

        public void StartPlayingMusic()
        {
            if (MediaPlayer.State == MediaState.Playing)
                return;

            if (Core.MenuManager.ActivePlayer != null &&
                !Core.MenuManager.ActivePlayer.Options.HasSeenSongChange &&
                !Core.MenuManager.ActivePlayer.Options.HasSeenTutorial)
            {
                _activePlaylist = _playlists[0];
                _activeMusic = _activePlaylist.GetMusic(0);
                _doAnnouncePlaylist = true;
            }

            PlayMusic(_activeMusic);
        }

        // Engine tasks
        public UpdateFrequency Update(UpdateState state)
        {
            UpdateIntroMusicFade(state);
            UpdateInput(state);
            UpdateMusicFade();
            UpdateMediaLibraryLoader();

            // PauseTime counts seconds spent at zero volume and resets as soon as the volume is
            // non-zero.
            if (MusicVolume == 0)
            {
                PauseTime += state.DeltaTimeSeconds;
            }
            else
            {
                PauseTime = 0;
            }
            // Fade counters depend on this rate: volume writes every 6 ticks happen 5 times per
            // second.
            return UpdateFrequency.HalfUpdate30hz;
        }

        public float PauseTime = 0;

        /// <summary>
        /// Intro fade-in rises 0.001 per tick, so reaching 0.1 takes about 100 ticks (≈3.3 s).
        /// Fade-out falls 0.002 per tick, about 50 ticks (≈1.7 s). The player is stopped once both
        /// the target and the volume are 0.
        /// </summary>
        void UpdateIntroMusicFade(UpdateState state)
        {
            if (!_isWarmUp)
                return;

            if (_introTargetVolume > _introVolume)
            {
                // Fading in
                _introVolume += 0.001f;
                if (_introVolume > _introTargetVolume)
                    _introVolume = _introTargetVolume;
            }
            else if (_introTargetVolume < _introVolume)
            {
                // Fading out
                _introVolume -= 0.002f;
                if (_introVolume < _introTargetVolume)
                    _introVolume = _introTargetVolume;
            }

            // _counter is shared with UpdateMusicFade, which increments it after this method runs,
            // so resetting it here also shifts that method's write schedule.
            if ((_counter % 6) == 0 && MediaPlayer.Volume != _introVolume)
            {
                MediaPlayer.Volume = _introVolume;
                _counter = 0;

                // Finished fading out
                if (_introTargetVolume == 0 && _introVolume == 0)
                {
                    MediaPlayerStop();
                }
            }
        }
        /// <summary>
        /// With no active player, the first signed-in local player pressing or releasing Back takes
        /// control of the music.
        /// </summary>
        void UpdateInput(UpdateState state)
        {
            PlayerInformation player = Core.SessionManager.GetCurrentActivePlayer();
            if (player == null)
            {
                foreach (PlayerInformation p in Core.SessionManager.LocalPlayers)
                {
                    if (p.IsSignedIn)
                    {
                        InputState tIS = state.PlayerInput[p.PlayerIndex].InputState;
                        if (tIS.Buttons.Back.IsDown || tIS.Buttons.Back.OnReleased)
                        {
                            player = p;
                            break;
                        }
                    }
                }
            }

            if (player == null)
                return;

            if (!player.IsSignedIn)
                return;

            if (Core.GameStateManager.CurrentGameState == GameState.Intro)
                return;

            PlayerIndex index = player.PlayerIndex;
            InputState inputState = state.PlayerInput[index].InputState;
            bool doAnnounceButtons = Core.GameStateManager.CurrentGameState != GameState.Intro;

            // A release after a hold shorter than 0.6 s skips the song. A hold of 0.6 s or more
            // switches playlist once per hold; the latch clears on release, and that release does
            // not also skip the song.
            if (inputState.Buttons.Back.OnReleased)
            {
                _hasInputChangedPlaylist = false;

                // Handle next music
                if (inputState.Buttons.Back.DownDuration < 0.6f)
                {
                    if (MediaPlayer.GameHasControl)
                    {
                        // Turning music back on sets volume 0.5 with fade factor 0. The next song
                        // then goes through an immediate fade-out and fades in from silence.
                        if (!IsEnabled)
                        {
                            player.Options.MusicVolume = 0.5f;
                            MusicVolume = 0.5f;
                            _fadeVolumeFactor = 0f;
                            _doAnnouncePlaylist = true;
                        }
                        PlayNextMusic();

                        if (Core.MenuManager.ActivePlayer != null &&
                            !Core.MenuManager.ActivePlayer.Options.HasSeenSongChange &&
                            doAnnounceButtons)
                        {
                            Core.MenuManager.ActivePlayer.Options.HasSeenSongChange = true;
                            Core.MenuManager.ActivePlayer.DelayedSaveOptions();
                            if (_changeSongButtonAnnounce != null)
                                _changeSongButtonAnnounce.ForceFadeOut();
                        }
                    }
                    else
                    {
                        AnnounceGameHasNoControl();
                    }
                }

                if (Core.MenuManager.ActivePlayer != null &&
                    !Core.MenuManager.ActivePlayer.Options.HasSeenPlaylistChange &&
                    doAnnounceButtons)
                {
                    Core.Helpers.Invoker.DelayedInvoke(1.5f, AnnouncePlaylistChangeButton);
                }
            }
            else
            {
                // Handle next playlist
                if (!_hasInputChangedPlaylist && inputState.Buttons.Back.IsDown && inputState.Buttons.Back.DownDuration >= 0.6f)
                {
                    // The latch stops the playlist from advancing on every tick while Back stays
                    // held.
                    _hasInputChangedPlaylist = true;
                    if (MediaPlayer.GameHasControl)
                    {
                        if (!IsEnabled)
                        {
                            if (Core.MenuManager.ActivePlayer != null)
                                Core.MenuManager.ActivePlayer.Options.MusicVolume = 0.5f;
                            MusicVolume = 0.5f;
                            _fadeVolumeFactor = 0f;
                        }
                        PlayNextPlaylist();

                        if (Core.MenuManager.ActivePlayer != null &&
                            !Core.MenuManager.ActivePlayer.Options.HasSeenPlaylistChange &&
                            doAnnounceButtons)
                        {
                            Core.MenuManager.ActivePlayer.Options.HasSeenPlaylistChange = true;
                            Core.MenuManager.ActivePlayer.DelayedSaveOptions();
                            if (_changePlaylistButtonAnnounce != null)
                                _changePlaylistButtonAnnounce.ForceFadeOut();
                        }
                    }
                    else
                    {
                        AnnounceGameHasNoControl();
                    }
                }
            }
        }

        #region Announce Comments
        HudAnnounce _changePlaylistButtonAnnounce;
        HudAnnounce _changeSongButtonAnnounce;
        public void AnnounceSongChangeButton()
        {
        }

        private void AnnouncePlaylistChangeButton()
        {
        }
       
        private void AnnounceGameHasNoControl()
        {
            if (_lastMusicHudAnnounce != null)
                _lastMusicHudAnnounce.ForceFadeOut();
            HudAnnounceConfig config = new HudAnnounceConfig
            {
                AnnounceText = "Xbox Media Player being used",
                AnnounceType = AnnounceType.Music,
            };
            _lastMusicHudAnnounce = new HudAnnounce(config);
            Core.GlobalManager.AddGameObject(_lastMusicHudAnnounce);
        }
        #endregion

        // Music controls
        void UpdateMusicFade()
        {
            // Fade out drops 0.05 per tick (20 ticks ≈ 0.67 s). Fade in rises 0.05 * 5 / 3 ≈ 0.083
            // per tick (12 ticks = 0.4 s).
            _counter++;
            switch (_fadeState)
            {
                case FadeState.FadeIn:
                    _fadeVolumeFactor += 0.05f * 5/3;
                    if (_fadeVolumeFactor >= 1f)
                    {
                        _fadeVolumeFactor = 1f;
                        _fadeState = FadeState.None;
                    }
                    // The final fade-in step is written even off-schedule, so the volume ends
                    // exactly at full.
                    if ((_counter % 6) == 0 || _fadeState == FadeState.None)
                    {
                        MediaPlayer.Volume = _musicVolume * _fadeVolumeFactor;
                        _counter = 0;
                    }
                    break;
                case FadeState.FadeOut:
                    _fadeVolumeFactor -= 0.05f;
                    if (_fadeVolumeFactor <= 0f)
                    {
                        _fadeVolumeFactor = 0f;
                        // Once silent, the song chosen by PlayMusic starts and then fades in, so a
                        // song change is out, then in. When disabled, nothing restarts.
                        _fadeState = FadeState.FadeIn;
                        if (_isEnabled)
                            PlayMusic(_activeMusic, true);
                    }
                    if((_counter % 6) == 0)
                    {
                        MediaPlayer.Volume = _musicVolume * _fadeVolumeFactor;
                        _counter = 0;
                    }
                    break;
                // Shutdown only fades the volume to 0; playback is not stopped.
                case FadeState.Shutdown:
                    _fadeVolumeFactor -= 0.05f;
                    if (_fadeVolumeFactor <= 0f)
                    {
                        _fadeVolumeFactor = 0f;
                        MediaPlayer.Volume = 0;
                        _fadeState = FadeState.None;
                    }
                    else if ((_counter % 6) == 0)
                    { 
                        MediaPlayer.Volume = _musicVolume * _fadeVolumeFactor;
                        _counter = 0;
                    }
                    break;
            }
        }

        void PlayNextPlaylist()
        {
            PlayNextPlaylist(false);
        }

        void PlayNextPlaylist(bool forceNoFade)
        {
            // If the active playlist is not in the list, IndexOf gives -1 and this wraps to
            // playlist 0.
            int playlistIndex = _playlists.IndexOf(_activePlaylist);
            playlistIndex++;
            if (playlistIndex >= _playlists.Count)
                playlistIndex = 0;

            PlayPlaylistAtIndex(playlistIndex, forceNoFade);
        }

        public bool PlayPlaylistWithTitle(string playlistTitle)
        {
            for (int i = 0; i < _playlists.Count; i++)
            {
                GamePlaylist playlist = _playlists[i];
                if (playlistTitle == playlist.Name)
                {
                    PlayPlaylistAtIndex(i);
                    return true;
                }
            }
            return false;
        }

        public void PlayPlaylistAtIndex(int index)
        {
            PlayPlaylistAtIndex(index, false);
        }

        void PlayPlaylistAtIndex(int index, bool forceNoFade)
        {
            _activePlaylist = _playlists[index];
            _doAnnouncePlaylist = true;
            PlayMusic(_activePlaylist.GetFirstMusic(MusicPlayMode), forceNoFade);
        }

        void PlayNextMusic()
        {
            PlayMusic(_activePlaylist.GetNextMusic(MusicPlayMode), false);
        }

        void PlayNextMusic(bool forceNoFade)
        {
            PlayMusic(_activePlaylist.GetNextMusic(MusicPlayMode), forceNoFade);
        }

        void PlayMusic(GameMusic music)
        {
            PlayMusic(music, false);
        }

        void PlayMusic(GameMusic music, bool forceNoFade)
        {
            _activeMusic = music;
            try
            {
                if (!forceNoFade)
                {
                    // While playing, only a fade-out is started; the song itself changes when the
                    // fade reaches zero. When paused, the song is loaded and left paused so a
                    // later resume starts it.
                    switch (MediaPlayer.State)
                    {
                        case MediaState.Playing:        // Fade Out
                            _fadeState = FadeState.FadeOut;
                            break;
    
                        case MediaState.Paused:         // Pause So I can fade in later
                            MediaPlayerPlay(music.Song);
                            MediaPlayerPause();
                            break;
    
                        default:                        // Fade In
                            MediaPlayerPlay(music.Song);
                            break;
                    }
                }
                else
                {
                    MediaPlayerPlay(music.Song);
                }
            }
            catch(Exception)
            {
                // Any failure skips to the next song of the active playlist.
                PlayNextMusic();
            }
        }

        public void PlayMusic(String musicId)
        {

        }

        public void PlayMusicWithIndex(int playlistIndex, int musicIndex)
        {
            // The playlist name is announced only when the playlist actually changes.
            if (GetActivePlaylistIndex() != playlistIndex)
            {
                _doAnnouncePlaylist = true;
            }
            _activePlaylist = _playlists[playlistIndex];
            GameMusic musicToPlay = _activePlaylist.GetMusic(musicIndex);
            PlayMusic(musicToPlay);
        }

        /// <summary>
        /// Plays the first song of playlist 0 at 0.01 volume for 0.3 s, stops it, then restores the
        /// player's volume 0.2 s later.
        /// </summary>
        public void WarmUp()
        {
            BeginWarmUp();
            Core.Helpers.Invoker.DelayedInvoke(0.3f, MidWarmUp);
        }

        void BeginWarmUp()
        {
            _isWarmUp = true;
            MediaPlayer.Volume = 0.01f;
            // Sequential mode also resets playlist 0's ActiveMusicIndex to 0.
            MediaPlayerPlay(_playlists[0].GetFirstMusic(PlayMode.Sequential).Song);
        }
        void MidWarmUp()
        {
            MediaPlayerStop();
            Core.Helpers.Invoker.DelayedInvoke(0.2f, FinishWarmUp);
        }

        void FinishWarmUp()
        {
            if (Core.MenuManager.ActivePlayer == null)
            {
                MediaPlayer.Volume = 0.5f;
            }
            else
            {
                MediaPlayer.Volume = Core.MenuManager.ActivePlayer.Options.MusicVolume;
            }
            _isWarmUp = false;
        }

        /// <summary>
        /// The intro starts silent and fades to 0.1 through UpdateIntroMusicFade.
        /// </summary>
        public void StartIntroMusic()
        {
            _isWarmUp = true;
            MediaPlayer.Volume = 0.0f;
            MediaPlayerPlay(GetIntroMusic());
            _introTargetVolume = 0.1f;
            _introVolume = 0.0001f;
        }
        public Song GetIntroMusic()
        {
            // The intro is entry index 8 of playlist 0, so that playlist needs at least 9 songs.
            return _playlists[0].MusicList[8].Song;
        }
        public void FinishIntroMusic()
        {
            // Stops the song-changed handler from restarting the intro once it ends.
            _isWarmUpEnding = true;
            _introTargetVolume = 0.0f;
        }

        public void ReadyMusicEngine()
        {
            _isWarmUp = false;
            if (Core.MenuManager.ActivePlayer == null)
            {
                MediaPlayer.Volume = 0.5f;
            }
            else
            {
                MediaPlayer.Volume = Core.MenuManager.ActivePlayer.Options.MusicVolume;
            }
        }

        // MediaPlayer Helpers
        void MediaPlayerActiveSongChanged(object sender, EventArgs e)
        {
            // No reaction while disabled or while the console player has control.
            if (!IsEnabled)
                return;

            if (!MediaPlayer.GameHasControl)
                return;

            // During warm-up the intro loops on every natural stop, unless it is ending.
            if(_isWarmUp)
            {
                if (!_isWarmUpEnding && MediaPlayer.State == MediaState.Stopped)
                {
                    MediaPlayerPlay(GetIntroMusic());
                }
            }
            else
            {
                if (MediaPlayer.State == MediaState.Stopped)    // Song has naturally finished
                {
                    // During a fade-out the fade starts the next song itself, so it is not
                    // advanced twice.
                    if (_fadeState == FadeState.None)
                        PlayNextMusic();
                }
                else if (MediaPlayer.State == MediaState.Playing)   // Game manually invoked a new song to play
                {
                    // This holds showMusicAnnounce and defaults to true with no active player.
                    bool isOptionOff=true;
                    if(Core.MenuManager.ActivePlayer != null)
                        isOptionOff = Core.MenuManager.ActivePlayer.Options.showMusicAnnounce;
                    
                    if(_doAnnouncePlaylist || isOptionOff)
                        AnnouceSongChanged(_doAnnouncePlaylist);
                }
            }
        }

        /// <summary>
        /// Never shown on the music menu. _doAnnouncePlaylist clears only after the playlist line
        /// is shown.
        /// </summary>
        public void AnnouceSongChanged(bool announcePlaylist)
        {
            if (Core.MenuManager.CurrentScreen == AllMenus.MusicMenu)
                return;

            string announceString = "";
            if (announcePlaylist)
            {
                announceString += "Playlist: " + _activePlaylist.Name + Environment.NewLine;
                _doAnnouncePlaylist = false;
            }

            if (_activePlaylist.IsFromMediaLibrary)
                _activeMusic.UpdateInfo();

            announceString += _activeMusic.Title + Environment.NewLine;
            announceString += "by " + _activeMusic.Artist;

            if (_lastMusicHudAnnounce != null)
                _lastMusicHudAnnounce.ForceFadeOut();

            HudAnnounceConfig config;
            HudAnnounceConfig newMusicAnnounceConfigTemplate = new HudAnnounceConfig
            {
                AnnounceText = announceString,
                AnnounceType = AnnounceType.Music
            };

            config = newMusicAnnounceConfigTemplate;

            // Each button hint is shown once per player, and only when an earlier announcement
            // exists.
            if (Core.MenuManager.ActivePlayer != null && _lastMusicHudAnnounce != null)
            {
                if (!Core.MenuManager.ActivePlayer.Options.HasSeenSongChange)
                {
                    config.ExtraHudText = "Press Back button" + Environment.NewLine + "to change the song";
                    config.AnnounceType = AnnounceType.MusicWithComments;
                    Core.MenuManager.ActivePlayer.Options.HasSeenSongChange = true;
                }
                else if (!Core.MenuManager.ActivePlayer.Options.HasSeenPlaylistChange)
                {
                    config.ExtraHudText = "Hold Back button" + Environment.NewLine + "to change the playlist";
                    config.AnnounceType = AnnounceType.MusicWithComments;
                    Core.MenuManager.ActivePlayer.Options.HasSeenPlaylistChange = true;
                }
            }

            _lastMusicHudAnnounce = new HudAnnounce(config);
            Core.GlobalManager.AddGameObject(_lastMusicHudAnnounce);
        }

        // XNA library tries to throw when the game doesn't have control
        // I do this to stop that from happening
        void MediaPlayerPlay(Song song)
        {
            try
            {
                MediaPlayer.Play(song);
            }
            catch
            {
            }
        }
        void MediaPlayerResume()
        {
            try
            {
                MediaPlayer.Resume();
            }
            catch
            {
            }
        }
        void MediaPlayerPause()
        {
            try
            {
                MediaPlayer.Pause();
            }
            catch
            {
            }
        }
        void MediaPlayerStop()
        {
            try
            {
                MediaPlayer.Stop();
            }
            catch
            {
            }
        }

        public List<string> GetPlaylistTitles()
        {
            List<String> listOfNames = new List<string>();
            foreach (GamePlaylist playlist in _playlists)
            {
                listOfNames.Add(playlist.Name);
            }
            return listOfNames;
        }
        public List<string> GetPlaylistSongsTitles(int playlistIndex)
        {
            List<String> listOfNames = new List<string>();
            GamePlaylist playlist = _playlists[playlistIndex];
            if (playlist.IsFromMediaLibrary)
            {
                foreach (Song music in playlist.MediaLibraryPlaylist.Songs)
                {
                    // Minutes and zero-padded seconds, for example 185 s gives "3:05".
                    String velenth = music.Duration.Minutes + ":" + music.Duration.Seconds.ToString("00");
                    listOfNames.Add(music.Name + " (" + velenth + ")");
                }
            }
            else
            {
                foreach (GameMusic music in playlist.MusicList)
                {
                    String velenth = music.Song.Duration.Minutes + ":" + music.Song.Duration.Seconds.ToString("00");
                    listOfNames.Add(music.Title + " (" + velenth + ")");
                }
            }
            return listOfNames;
        }

        public int GetActivePlaylistIndex()
        {
            // Returns 0 before any playlist is active.
            if (_activePlaylist == null) 
                return 0;
            return _playlists.IndexOf(_activePlaylist);
        }
        public int GetActiveMusicIndex()
        {
            if (_activeMusic == null)
                return 0;
            return _activePlaylist.ActiveMusicIndex;
        }
        public String GetActivePlaylistTitle()
        {
            if (_activePlaylist == null) 
                return null;
            return _activePlaylist.Name;
        }

        public bool SelectPlaylistWithTitle(string playlistTitle)
        {
            // Remembered so LoadContent can re-apply it. Selecting does not start playback.
            _selectedPlaylistTitle = playlistTitle;
            for (int i = 0; i < _playlists.Count; i++)
            {
                GamePlaylist playlist = _playlists[i];
                if (playlistTitle == playlist.Name)
                {
                    _activePlaylist = playlist;
                    _doAnnouncePlaylist = true;
                    _activeMusic = _activePlaylist.GetFirstMusic(MusicPlayMode);
                    return true;
                }
            }
            return false;
        }
        public bool CheckPlaylistExists(String playlistTitle)
        {
            foreach (GamePlaylist playlist in _playlists)
            {
                if (playlistTitle == playlist.Name)
                    return true;
            }
            return false;
        }

        public void Shutdown()
        {
            _fadeState = FadeState.Shutdown;
        }
    }

    /// <summary>
    /// Collects non-empty playlists from the local media source. Runs on the engine thread pool
    /// when loaded async.
    /// </summary>
    class MediaLibraryLoader : IAction
    {
        public List<GamePlaylist> MediaPlaylists;
        public void PerformAction(object data)
        {
            MediaSource source = null;
            IList<MediaSource> sourcesList = MediaSource.GetAvailableMediaSources();

            foreach (MediaSource s in sourcesList)
            {
                if (s.MediaSourceType == MediaSourceType.LocalDevice)
                {
                    source = s;
                    break;
                }
            }

            MediaPlaylists = new List<GamePlaylist>();
            // Without a local device the list stays empty but non-null, so callers can merge it.
            if (source == null)
                return;

            using (MediaLibrary mediaLibrary = new MediaLibrary())
            {
                MediaPlaylists.Capacity = mediaLibrary.Playlists.Count;
                foreach (Playlist p in mediaLibrary.Playlists)
                {
                    // Empty playlists are skipped, so index 0 of every kept playlist is valid.
                    if (p.Songs.Count > 0)
                    {
                        GamePlaylist playlist = new GamePlaylist(p);
                        MediaPlaylists.Add(playlist);
                    }
                }
            }
        }
    }
    class GameMusic : MusicInfo
    {

        public Song Song;
        public GameMusic(MusicInfo musicInfo, Song song)
        {
            Song = song;
            MusicId = musicInfo.MusicId;
            Title = musicInfo.Title;
            Artist = musicInfo.Artist;
        }
        public GameMusic(Song song)
        {
            Song = song;
            MusicId = song.Name;
            Title = song.Name;
            Artist = song.Artist.Name;
        }

        public void UpdateInfo()
        {
        }
    }

    /// <summary>
    /// Backed either by MusicList or by MediaLibraryPlaylist, as IsFromMediaLibrary says. The
    /// library song count is fixed at construction.
    /// </summary>
    class GamePlaylist
    {
        public string Name;
        public List<GameMusic> MusicList;
        public int ActiveMusicIndex;
        public bool IsFromMediaLibrary;
        public Playlist MediaLibraryPlaylist;
        public int MediaLibraryPlaylistCount;

        public GamePlaylist(string name, List<GameMusic> musicList)
        {
            Name = name;
            ActiveMusicIndex = 0;
            IsFromMediaLibrary = false;
            MusicList = musicList;
        }
        public GamePlaylist(Playlist playlist)
        {
            Name = playlist.Name;
            ActiveMusicIndex = 0;
            IsFromMediaLibrary = true;
            MediaLibraryPlaylist = playlist;
            MediaLibraryPlaylistCount = playlist.Songs.Count;
        }

        /// <summary>
        /// RepeatOne keeps the current index, Sequential restarts at 0, and any other mode
        /// shuffles.
        /// </summary>
        public GameMusic GetFirstMusic(PlayMode playMode)
        {
            switch (playMode)
            {
                case PlayMode.RepeatOne:
                    break;

                case PlayMode.Sequential:
                    ActiveMusicIndex = 0;
                    break;

                default:
                    ShuffleIndex();
                    break;
            }

            // Media-library songs are wrapped in a new GameMusic on every call.
            return IsFromMediaLibrary ? new GameMusic(MediaLibraryPlaylist.Songs[ActiveMusicIndex]) : MusicList[ActiveMusicIndex];
        }
        public GameMusic GetNextMusic(PlayMode playMode)
        {
            switch (playMode)
            {
                case PlayMode.RepeatOne:
                    break;

                case PlayMode.Sequential:
                    ActiveMusicIndex++;
                    int count = IsFromMediaLibrary ? MediaLibraryPlaylistCount : MusicList.Count;
                    if (ActiveMusicIndex >= count)
                        ActiveMusicIndex = 0;
                    break;

                default:
                    ShuffleIndex();
                    break;
            }

            return IsFromMediaLibrary ? new GameMusic(MediaLibraryPlaylist.Songs[ActiveMusicIndex]) : MusicList[ActiveMusicIndex];
        }
        public GameMusic GetMusic(int musicIndex)
        {
            ActiveMusicIndex = musicIndex;
            int count = IsFromMediaLibrary ? MediaLibraryPlaylistCount : MusicList.Count;
            // An index past the end falls back to the first song.
            if (ActiveMusicIndex >= count)
                ActiveMusicIndex = 0;

            return IsFromMediaLibrary ? new GameMusic(MediaLibraryPlaylist.Songs[ActiveMusicIndex]) : MusicList[ActiveMusicIndex];
        }

        /// <summary>
        /// Picks a random index different from the current one. Example: with 2 songs it
        /// alternates.
        /// </summary>
        void ShuffleIndex()
        {
            int count = IsFromMediaLibrary ? MediaLibraryPlaylistCount : MusicList.Count;
            // With 0 or 1 songs no different index exists, and the loop below would never end.
            if (count <= 1)
                return;
            int currentMusicIndex = ActiveMusicIndex;

            do
            {
                ActiveMusicIndex = MyMathHelper.Random.Next(count);
            }
            while (ActiveMusicIndex == currentMusicIndex);
        }
    }
}
