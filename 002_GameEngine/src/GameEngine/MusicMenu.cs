/*
 * Builds the music menu: a playlist selector at EntryList index 0, followed by the song entries of
 * the playlist it shows. CreateEntries must run before Entering or Update, since both use the
 * selector. It builds one EntrySong list per playlist up front and keeps them aside. Whenever the
 * selector index changes, the matching list is swapped into EntryList. Each Update marks the song
 * the music engine is playing if it belongs to the shown playlist. Accept plays the whole playlist
 * from the selector or a single song from a song entry, first lifting a zero music volume.
 */
#region Using Statements
using System.Collections.Generic;
using Microsoft.Xna.Framework;
#endregion // Using Statements

namespace GameEngine
{
    internal class EntrySong : MenuEntry
    {
        public bool IsPlaying
        {
            get { return _isPlaying; }
            set
            {
                // Only a real change rebuilds the text, though UpdateSongEntryList's
                // clear-then-mark pass still rebuilds the playing entry's text twice per update.
                if (value == _isPlaying)
                    return;
                _isPlaying = value;
                string MenuEntryText;
                if (value)
                {
                    // The playing song gets a "# " prefix before string processing; TextToDraw and
                    // the text object are both set so they agree.
                    MenuEntryText = MenuStringManager.StringProcess("# " + _songName);
                    TextToDraw = MenuEntryText;
                    _entryText.SetText(MenuEntryText);
                }
                else
                {
                    MenuEntryText = MenuStringManager.StringProcess(_songName);
                    TextToDraw = MenuEntryText;
                    _entryText.SetText(MenuEntryText);
                }
            }
        }
        private bool _isPlaying;
        private readonly string _songName;

        public EntrySong(Vector2 position, string songName)
            : base(AllMenus.MusicMenu, songName, position)
        {
            _songName = songName;
        }

        public override void Draw(Xen.DrawState state)
        {
            // Skips drawing entries whose Y lies outside -0.1 to 1.0.
            if (Position.Y < -0.1f || Position.Y > 1.0f) return;
            base.Draw(state);
        }
    }

    internal class EntryMusicPlaylist : MultipleValueEntry<string>
    {
        public EntryMusicPlaylist(Vector2 position)
            : base(AllMenus.MusicMenu, "Playlist:\n", position)
        {

        }

        /// <summary>
        /// Clears first, so calling it again rebuilds the titles without duplicating them.
        /// </summary>
        public void CreatePlaylists()
        {
            clearValues();
            List<string> playlistTitles = Core.MusicEngine.GetPlaylistTitles();
            foreach (string title in playlistTitles)
            {
                addValue(title);
            }
        }

        public override void OnRight()
        {
            // Right at the last playlist and left at the first are ignored here, so the selection
            // does not pass either end.
            if (ValueIndex == ValueList.Count - 1) return;
            base.OnRight();
        }

        public override void OnLeft()
        {
            if (ValueIndex == 0) return;
            base.OnLeft();
        }
    }

    public class MusicMenu : MenuScreen
    {
        private EntryMusicPlaylist _entryPlaylist;
        /// <summary>
        /// One song-entry list per playlist, indexed like the music engine's playlists and built
        /// once by CreateAllSongEntries.
        /// </summary>
        private List<List<EntrySong>> _allSongEntries;
        /// <summary>
        /// Song entries shown now, in EntryList order from index 1, so song i sits at EntryList
        /// index i + 1.
        /// </summary>
        private readonly List<EntrySong> _songEntryList = new List<EntrySong>();
        /// <summary>
        /// -1 never equals a playlist index, so the first Update always reselects entries.
        /// </summary>
        private int _wasPlaylistIndex = -1;

        public MusicMenu()
            : base("Music")
        {
        }

        public override void Initiallize()
        {
            base.Initiallize();
        }

        public void CreateEntries()
        {
            _entryPlaylist = new EntryMusicPlaylist(Vector2.Zero);
            EntryList.Add(_entryPlaylist);
            _entryPlaylist.CreatePlaylists();
            CreateAllSongEntries();
        }

        private void CreateAllSongEntries()
        {
            _allSongEntries = new List<List<EntrySong>>();

            int numPlaylists = Core.MusicEngine.GetPlaylistTitles().Count;
            for (int playlistIndex = 0; playlistIndex < numPlaylists; playlistIndex++)
            {
                List<string> songTitles = Core.MusicEngine.GetPlaylistSongsTitles(playlistIndex);
                List<EntrySong> currentSongEntrylist = new List<EntrySong>();
                EntrySong entry;
                foreach (string songTitle in songTitles)
                {
                    entry = new EntrySong(Vector2.Zero, songTitle);
                    // Entries are added to EntryList only briefly; the RemoveRange after each
                    // playlist takes them out again, leaving just the selector at index 0.
                    EntryList.Add(entry);
                    currentSongEntrylist.Add(entry);
                }
                _allSongEntries.Add(currentSongEntrylist);

                // remove all song entries
                EntryList.RemoveRange(1, EntryList.Count - 1);
            }
        }

        private void ReselectSongEntries()
        {
            // Clear old entries
            EntryList.RemoveRange(1, EntryList.Count - 1);
            _songEntryList.Clear();

            // Add new entries
            List<EntrySong> currentSongEntryList = _allSongEntries[_entryPlaylist.ValueIndex];
            // ValueIndex indexes _allSongEntries directly, so it must be a valid playlist index
            // here.
            foreach (EntrySong songEntry in currentSongEntryList)
            {
                EntryList.Add(songEntry);
                _songEntryList.Add(songEntry);
            }
        }

        public override void Entering(PlayerInformation player_)
        {
            // On entering, the selector jumps to the playlist the engine is playing.
            _entryPlaylist.ValueIndex = Core.MusicEngine.GetActivePlaylistIndex();
            ReselectSongEntries();
            base.Entering(player_);
        }

        public override Xen.UpdateFrequency Update(Xen.UpdateState state)
        {
            if (_wasPlaylistIndex != _entryPlaylist.ValueIndex)
            {
                // Remembers the index so the rebuild happens only when the playlist selection
                // changes.
                _wasPlaylistIndex = _entryPlaylist.ValueIndex;
                ReselectSongEntries();
            }

            UpdateSongEntryList();

            return base.Update(state);
        }

        private void UpdateSongEntryList()
        {
            // clear the highlight current song state
            foreach (EntrySong songEntry in _songEntryList)
            {
                // Every entry is cleared first so that at most one ends up marked.
                songEntry.IsPlaying = false;
            }

            // get the current playlist and song index
            int activePlaylistIndex = Core.MusicEngine.GetActivePlaylistIndex();

            // and make the correct song-menu entry highlighted
            if (Core.MusicEngine.IsEnabled && activePlaylistIndex == _entryPlaylist.ValueIndex)
            {
                int activeMusicIndex = Core.MusicEngine.GetActiveMusicIndex();
                // The active song index is used on the shown list, which only happens when that
                // list is the active playlist; the index must be below its song count.
                _songEntryList[activeMusicIndex].IsPlaying = true;
            }
        }

        public override void Accept(PlayerInformation player)
        {
            if (Core.MusicEngine.MusicVolume == 0.0f)
            {
                // With music muted, volume is raised to 0.01 at once and to 0.5 after 0.3 s by
                // SetDefaultVolume; the active player's option is set straight to 0.5.
                Core.MusicEngine.MusicVolume = 0.01f;
                if (activePlayer != null)
                    activePlayer.Options.MusicVolume = 0.5f;
                Core.Helpers.Invoker.DelayedInvoke(0.3f, SetDefaultVolume);
            }

            // Index 0 is the playlist selector and songs start at 1, so SelectedEntryIndex 3 plays
            // song 2 of the shown playlist.
            if (SelectedEntryIndex == 0)
            {
                Core.MusicEngine.PlayPlaylistAtIndex(_entryPlaylist.ValueIndex);
            }
            else
            {
                Core.MusicEngine.PlayMusicWithIndex(_entryPlaylist.ValueIndex, SelectedEntryIndex - 1);
            }
            base.Accept(player);
        }

        private void SetDefaultVolume()
        {
            Core.MusicEngine.MusicVolume = 0.5f;
        }

        public override void Cancel(PlayerInformation playerID_)
        {
            // Removes the top menu before the base cancel handling runs.
            Core.MenuManager.RemoveFromTop();
            base.Cancel(playerID_);
        }

        public override void PressedY(PlayerInformation player)
        {
            // Y opens the options menu on top of this one and plays its sound.
            Core.MenuManager.AddOnTop(AllMenus.OptionsMenu, player);
            Core.SoundEngine.PlaySound("MenuOptions");
        }
    }
}
