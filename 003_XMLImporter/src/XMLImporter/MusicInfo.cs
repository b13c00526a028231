/*
 * Holds a music entry's id, title and artist as public fields.
 */
namespace GameEngine
{
    public class MusicInfo
    {
        //unique ID of the music in the XML
        public string MusicId;
        public string Title;
        public string Artist;

        public MusicInfo()
        {
            MusicId = "";
            Title = "";
            Artist = "";
        }

        /// <summary>
        /// Sets only the id; Title and Artist stay null, not empty as in the parameterless
        /// constructor.
        /// </summary>
        public MusicInfo(string musicId)
        {
            MusicId = musicId;
        }

        public MusicInfo(string musicId, string title, string artist)
        {
            MusicId = musicId;
            Title = title;
            Artist = artist;
        }
    }
}
