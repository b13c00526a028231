/*
 * Names a playlist and lists its tracks as music id strings; both constructors start the list
 * empty.
 */
using System.Collections.Generic;

namespace GameEngine
{
    public class PlaylistInfo
    {
        public string Name;
        /// <summary>
        /// Holds ids, not MusicInfo objects.
        /// </summary>
        public List<string> MusicIdList;

        public PlaylistInfo()
        {
            this.Name = "";
            this.MusicIdList = new List<string>();
        }

        public PlaylistInfo(string name)
        {
            this.Name = name;
            this.MusicIdList = new List<string>();
        }
    }
}
