/*
 * Loads every media image into a static dictionary keyed by media id, working through the loader
 * manager's asynchronous path. Creating the component starts the image load, and ImagesLoaded
 * becomes true when its callback fires. A video path fills the same dictionary with VideoPlayer
 * objects that are started and then paused; on completion it sets the video flag and starts the
 * image load. Entries are added with Dictionary.Add, so each id can be loaded only once, and
 * loading an id already present throws.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Xen;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;
using GameEngine.GlobalComponents;
using GameEngine.GameStates;
using Xen.Ex.Graphics2D;
using Xen.Graphics;

namespace GameEngine
{
    public class MediaLoaderComponent : GameObject
    {
        /// <summary>
        /// Values are Texture2D for images and VideoPlayer for videos; readers cast to the type
        /// they expect for that id.
        /// </summary>
        public static Dictionary<uint, object> MediaDictionary = new Dictionary<uint, object>();
        private const int NumberOfVideos = 0;

        public static  bool ImagesLoaded = false;
        private static bool _videosLoaded = false;
        private static bool _videoPlayersCreated = false;
        private static bool _videoPlayersReady = false;

        private static float _videoPlayerWait = 0.0f;

        public MediaLoaderComponent()
        {
            LoadImages();
        }

        #region Loading Media

        // load videos
        private void LoadVideos()
        {
            uint start = GetVideosStartIdx();
            uint end = GetVideosEndIdx();
            var loaderUnit = new MediaMultiVideoLoaderUnit(start, end);
            Core.LoaderManager.BeginLoadContent(loaderUnit, Core.GameEngine.Content, LoadVideosFinished, null);

        }

        private void LoadVideosFinished(Xen.ContentRegister contentregister, object tag)
        {
            _videosLoaded = true;
            LoadImages();
        }

        // load images
        private void LoadImages()
        {
            uint start = GetImagesStartIdx();
            uint end = GetImagesEndIdx();
            var loaderUnit = new MediaMultiImageLoaderUnit(start, end);
            Core.LoaderManager.BeginLoadContent(loaderUnit, Core.GameEngine.Content, LoadImagesFinished, null);

        }

        private void LoadImagesFinished(Xen.ContentRegister contentregister, object tag)
        {
            ImagesLoaded = true;
        }

        /// <summary>
        /// Returns only the video-loaded flag; state is not used.
        /// </summary>
        public static bool ReadyVideoPlayers(UpdateState state)
        {
            return _videosLoaded;
        }

        private static uint GetImagesStartIdx()
        {
            return 0u;
        }

        private static uint GetImagesEndIdx()
        {
            // Image ids run from 0 up to, but not including, SizeOfMediaLibrary.
            return (uint)MediaProvider.SizeOfMediaLibrary;
        }

        private static uint GetVideosStartIdx()
        {
            // The start and end of the video range are the same value, so a loader built from them
            // covers no ids.
            return (uint)MediaProvider.SizeOfMediaLibrary;
        }

        private static uint GetVideosEndIdx()
        {
            return (uint)MediaProvider.SizeOfMediaLibrary;
        }

        #endregion
    }

    internal class MediaMultiImageLoaderUnit : IContentOwner
    {
        private readonly uint _mediaIdStart;
        private readonly uint _mediaIdEnd;

        public MediaMultiImageLoaderUnit(uint mediaIdStart, uint mediaIdEnd)
        {
            _mediaIdStart = mediaIdStart;
            _mediaIdEnd = mediaIdEnd;
        }

        public void LoadContent(ContentState state)
        {
            // The range excludes _mediaIdEnd, so equal bounds load nothing.
            for (uint realId = _mediaIdStart; realId < _mediaIdEnd; realId++)
            {
                string mediaId = MediaProvider.GetMediaContentDescription(realId).GetMediaId();
                Texture2D image = state.Load<Texture2D>("Images\\" + mediaId);
                MediaLoaderComponent.MediaDictionary.Add(realId, image);
            }
        }
    }

    internal class MediaMultiVideoLoaderUnit : IContentOwner
    {
        private readonly uint _mediaIdStart;
        private readonly uint _mediaIdEnd;

        public MediaMultiVideoLoaderUnit(uint mediaIdStart, uint mediaIdEnd)
        {
            _mediaIdStart = mediaIdStart;
            _mediaIdEnd = mediaIdEnd;
        }

        public void LoadContent(ContentState state)
        {
            for (uint realId = _mediaIdStart; realId < _mediaIdEnd; realId++)
            {
                string mediaId = MediaProvider.GetMediaContentDescription(realId).GetMediaId();
                Video video = state.Load<Video>("Videos\\" + mediaId);
                VideoPlayer videoPlayer = new VideoPlayer();
                videoPlayer.IsMuted = true;
                videoPlayer.IsLooped = true;
                videoPlayer.Play(video);
                MediaLoaderComponent.MediaDictionary.Add(realId, videoPlayer);
            }

            // Blocks the loading thread for half a second with every player running, then all of
            // them are paused.
            System.Threading.Thread.Sleep(500);

            // The second pass pauses the players in the same id order, leaving each one loaded,
            // looped and ready to resume.
            for (uint realId = _mediaIdStart; realId < _mediaIdEnd; realId++)
            {
                VideoPlayer videoPlayer = (VideoPlayer)MediaLoaderComponent.MediaDictionary[realId];
                videoPlayer.Pause();
            }
        }
    }
}
