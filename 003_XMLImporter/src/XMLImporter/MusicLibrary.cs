/*
 * Gathers music entries and playlists in two public lists, which the constructor creates empty.
 */
using System.Collections.Generic;

namespace GameEngine
{
    public class MusicLibrary
    {
        public List<MusicInfo> Musics;

        public List<PlaylistInfo> Playlists;

        public MusicLibrary()
        {
            Musics = new List<MusicInfo>();
            Playlists = new List<PlaylistInfo>();
        } 
    }
}
