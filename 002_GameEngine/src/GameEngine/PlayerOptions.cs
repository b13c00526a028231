/*
 * Keeps one player's audio and display preferences plus flags for one-time screens already shown.
 * SetPlayerOptions pushes the volumes, play mode and preferred playlist into the music and sound
 * engines. Merge folds in a loaded copy so that a flag, once set, stays set.
 */
using Microsoft.Xna.Framework;
namespace GameEngine
{
    public class PlayerOptions
    {
        // Floats
        private float musicVolume;
        /// <summary>
        /// Out-of-range values are clamped into 0..1, so setting 1.4 stores 1 and -0.2 stores 0.
        /// </summary>
        public float MusicVolume { get { return musicVolume; } set { musicVolume = MathHelper.Clamp(value, 0, 1); } }

        public PlayMode MusicPlayMode;
        private float effectsVolume;
        public float EffectsVolume { get { return effectsVolume; } set { effectsVolume = MathHelper.Clamp(value, 0, 1); } }

        public bool showMusicAnnounce;
        public bool showProgress = true;
        public bool showTime = true;
        public bool showMoves = true;
        public bool showButtons = true;

        public string preferredPlaylist = "";

        // Bools
        public bool HasSeenTutorial = false;
        public bool HasSeenFlipTutorial = false;
        public bool HasSeenSongChange = false;

        public bool HasSeenWelcome = false;
        public bool HasSeenPlaylistChange = false;

        public bool HasSeenGallery = false;
        public PlayerOptions()
        {
            MusicVolume = 0.5f;
            EffectsVolume = 0.5f;
            MusicPlayMode = PlayMode.Shuffle;
            showMusicAnnounce = true;
        }

        public void SetPlayerOptions()
        {
            Core.MusicEngine.MusicVolume = MusicVolume;
            Core.SoundEngine.EffectsVolume = EffectsVolume;
            Core.MusicEngine.MusicPlayMode = MusicPlayMode;

            // The preferred playlist is only selected before music playback has started; once
            // music is playing, a differing preference is left unapplied.
            if (Core.MusicEngine.GetActivePlaylistTitle() != preferredPlaylist)
            {
                if (!Core.MusicEngine.HasStarted)
                    Core.MusicEngine.SelectPlaylistWithTitle(preferredPlaylist);
            }
        }

        public void Merge(PlayerOptions loadedOptions)
        {
            HasSeenTutorial |= loadedOptions.HasSeenTutorial;
            HasSeenFlipTutorial |= loadedOptions.HasSeenFlipTutorial;
            HasSeenSongChange |= loadedOptions.HasSeenSongChange;
            HasSeenPlaylistChange |= loadedOptions.HasSeenPlaylistChange;

            HasSeenWelcome |= loadedOptions.HasSeenWelcome;
            HasSeenGallery |= loadedOptions.HasSeenGallery;

            // Sequential replaces the current mode, but a loaded Shuffle never replaces a
            // Sequential setting already held.
            if (loadedOptions.MusicPlayMode == PlayMode.Sequential)
                MusicPlayMode = PlayMode.Sequential;
        }
    }
}
