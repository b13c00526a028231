using System;
using System.Collections.Generic;
using System.IO;

using Microsoft.Xna.Framework;

namespace GameEngine
{
    /// <summary>
    /// Media types.
    /// </summary>
    public enum MediaType
    {
        Video,
        Picture,
        Cube
    }

    /// <summary>
    /// Enum of the different themes, the media must fit
    /// </summary>
    public enum MediaTheme
    {
        Unsolved = 0,
        Landscapes, //1
        Nature, //2
        Flowers, //3
        Urban, //4
        Abstract, //5
        Random, //6
        /// <summary>
        /// Counts the themes Unsolved to Random (7); Videos, Trial and Own come after it, so loops
        /// up to NumOfThemes skip them.
        /// </summary>
        NumOfThemes, //7
        Videos, // gallery filter: videos of every theme
        Trial, // the trial's fixed pictures
        Own // colour theme taken from a picture
    }

    /// <summary>
    /// Class for reading the MediaContentXML.
    /// </summary>
    public class MediaContentDescription
    {

        /// <summary>
        /// ID of the current media content
        /// </summary>
        public uint MediaID
        {
            get;
            private set;
        }

        /// <summary>
        /// Type of the current media content
        /// </summary>
        public MediaType Type
        {
            get;
            set;
        }

        /// <summary>
        /// Offset of the image for the loading screen.
        /// </summary>
        public float CropOffset
        {
            get;
            set;
        }

        /// <summary>
        /// Name of the current media content
        /// </summary>
        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// Author of the current media content 
        /// </summary>
        public string Author
        {
            get;
            set;
        }

        /// <summary>
        /// FileName of the current media content 
        /// </summary>
        public string FileName
        {
            get;
            set;
        }

        /// <summary>
        /// Color miniature of the current media
        /// </summary>
        public Color BackgroundColor
        {
            get;
            set;
        }

        /// <summary>
        /// All themes that this m media belongs 
        /// </summary>
        public List<MediaTheme> Themes
        {
            get;
            set;
        }

        /// <summary>
        /// Next ID to hand out; starts at 0, and only the public constructor advances it.
        /// </summary>
        private static uint mediaCount = 0;
        /// <summary>
        /// Marker ID of the invalid description; ordinary IDs reach it only after uint.MaxValue
        /// instances.
        /// </summary>
        public static uint InvalidMediaID = uint.MaxValue;

        public int Year;
        public int Month;
        public int Day;


        /// <summary>
        /// Basic constructor
        /// </summary>
        public MediaContentDescription()
        {
            // Themes and the string properties stay null here until assigned.
            MediaID = mediaCount;
            mediaCount++;
        }

        /// <summary>
        /// private constructor for an invalid media content desciption
        /// </summary>
        private MediaContentDescription(bool invalid)
        {
            // Takes no counter value and leaves FileName null, so GetMediaId returns null.
            MediaID = InvalidMediaID;
            Author = "Invalid Author";
            Day = 0;
            Month = 0;
            Year = 0;
            Name = "Invalid Name";
            Themes = new List<MediaTheme>();
            Type = MediaType.Picture;
        }

        /// <summary>
        /// returns a media content description of an invalid media content
        /// </summary>
        public static MediaContentDescription GetInvalidMediaContentDescription()
        {
            return new MediaContentDescription(true);
        }


        /// <summary>
        /// Matches by file name stem, not MediaID: "a/sunset.jpg" and "b/sunset.png" compare equal.
        /// Throws if either argument is null.
        /// </summary>
        public static bool Compare(MediaContentDescription mcd1, MediaContentDescription mcd2)
        {
            return String.Equals(mcd1.GetMediaId(), mcd2.GetMediaId());
        }

        public String GetMediaId()
        {
            return Path.GetFileNameWithoutExtension(FileName);
        }
    }
}
