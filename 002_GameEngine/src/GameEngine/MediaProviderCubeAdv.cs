/*
 * Fills the faces of one cube render target with media, giving each in-use face its own texture
 * provider that draws into the shared drawTargetCube. The constructor sizes that target from the
 * desired texture size and, when faces are given, calls ChangeMedia with either explicit media IDs
 * or random picks from the base class. ChangeMedia rebuilds the face and description lists, and
 * PrepareTextureProviders then disposes the old providers and builds new ones, pairing face i with
 * description i. Loading counts as complete only when every provider reports it, and PreDraw,
 * Pause, Resume and Dispose are passed on to each provider.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xen;
using Microsoft.Xna.Framework.Graphics;
using Xen.Camera;
using Xen.Graphics;
using Microsoft.Xna.Framework;

namespace GameEngine
{
    public class MediaProviderCubeAdv : MediaProviderCubeLikeAdv
    {
        /// <summary>
        /// Passes null for the list of media to load, so any given faces get randomly chosen media.
        /// </summary>
        public MediaProviderCubeAdv(List<CubeMapFace> CubeFaceList, Vector2 DesiredTextureSize, MediaTheme MediaTheme, List<MediaType> MediaTypeList, bool AllowRepeatedMedia, List<uint> ExceptionList, ContentRegister contentRegister, bool asynchronousLoad) :
            this(CubeFaceList, DesiredTextureSize, MediaTheme, MediaTypeList, AllowRepeatedMedia, ExceptionList, null, contentRegister, asynchronousLoad) { }


        /// <summary>
        /// Holds one provider per in-use face, in the same order as cubeInUseFaceList.
        /// </summary>
        private List<ITextureProviderAdv> textureProvidersList = new List<ITextureProviderAdv>();
        private List<CubeMapFace> cubeInUseFaceList;
        /// <summary>
        /// Parallel to cubeInUseFaceList: entry i describes the media shown on face i.
        /// </summary>
        private List<MediaContentDescription> mediaContentDescriptionList = new List<MediaContentDescription>();

        protected MediaProviderCubeAdv(List<CubeMapFace> CubeFaceList, Vector2 DesiredTextureSize, MediaTheme MediaTheme, List<MediaType> MediaTypeList, bool AllowRepeatedMedia, List<uint> ExceptionList, List<uint> MediaToLoadList, ContentRegister contentRegister, bool asynchronousLoad)
            : base(MediaTheme, MediaTypeList, AllowRepeatedMedia, ExceptionList, contentRegister, asynchronousLoad)
        {
            // Explicit media IDs need faces to map onto, so IDs without faces are rejected.
            if (CubeFaceList == null && MediaToLoadList != null)
            {
                throw new Exception("MediaProviderCube error: invalid arguments, cannot have a list of media to load and don not have a list of cube faces.");
            }

            if (CubeFaceList != null)
            {
                // Only the count is checked, so a list of six or fewer may still repeat a face.
                if (CubeFaceList.Count > 6)
                {
                    throw new Exception("The 'CubeFaceList' has more than 6 items... how many faces do you think a cube has?");
                }
                // Copies the list, so later edits to the caller's list do not change the faces in
                // use.
                cubeInUseFaceList = new List<CubeMapFace>(CubeFaceList);
            }
            else
            {
                cubeInUseFaceList = new List<CubeMapFace>();
            }

            this.desiredTextureSize = DesiredTextureSize;

            // The cube target is square, so the larger side wins: (512, 256) gives 512, with any
            // fraction dropped by the int cast.
            int desiredSize = (DesiredTextureSize.X > DesiredTextureSize.Y) ? (int)DesiredTextureSize.X : (int)DesiredTextureSize.Y;


            // One cube target with no depth buffer is shared by all face providers and is the
            // texture GetTexture returns.
            this.drawTargetCube = new DrawTargetTextureCube(new Camera2D(true), desiredSize, SurfaceFormat.Color, DepthFormat.None, true, PreferredMultiSampleLevel.None);

            if (CubeFaceList != null)
            {
                if (MediaToLoadList != null)
                {
                    ChangeMedia(MediaToLoadList, cubeInUseFaceList);
                }
                else
                {
                    ChangeMedia(cubeInUseFaceList);
                }
            }
        }
        /// <summary>
        /// With no providers, for example when no faces were given, this returns true.
        /// </summary>
        public override bool isLoadingComplete()
        {
            foreach (ITextureProviderAdv textureProvider in textureProvidersList)
            {
                if (!textureProvider.loadingComplete)
                {
                    return false;
                }
            }
            return true;
        }
        public override TextureCube GetTexture()
        {
            return drawTargetCube.GetTexture();
        }
        public override void PreDraw(FrameState state)
        {
            foreach (ITextureProviderAdv textureProvider in textureProvidersList)
            {
                textureProvider.PreDraw(state);
            }
        }
        public override void Dispose()
        {
            drawTargetCube.Dispose();
            foreach (ITextureProviderAdv textureProvider in textureProvidersList)
            {
                textureProvider.Dispose();
            }
            textureProvidersList.Clear();
        }

        public override void Pause()
        {
            foreach (ITextureProviderAdv textureProvider in textureProvidersList)
            {
                textureProvider.Pause();
            }
        }

        public override void Resume()
        {
            foreach (ITextureProviderAdv textureProvider in textureProvidersList)
            {
                textureProvider.Resume();
            }
        }

        public void ChangeMedia(List<CubeMapFace> cubeFaceList)
        {
            List<uint> mediaToLoad = new List<uint>();

            for (int i = 0; i < cubeFaceList.Count; i++)
            {
                // Each face gets its own random pick, but only the ID is kept, and the full
                // description is fetched again by ID in the overload below.
                mediaToLoad.Add(GetRandomMediaCDToLoad().MediaID);
            }
            ChangeMedia(mediaToLoad, cubeFaceList);
        }
        public void ChangeMedia(List<uint> mediaToLoad, List<CubeMapFace> cubeFaceList)
        {
            // Both lists must match because PrepareTextureProviders reads them with the same
            // index.
            if (mediaToLoad.Count != cubeFaceList.Count)
            {
                throw new Exception("MediaProviderCube.cs:" + Environment.NewLine + "public void ChangeMedia(List<uint> mediaToLoad, List<CubeMapFace> cubeFaceList) : arguments element size missmatch." 
                    + Environment.NewLine + "'mediaToLoad' and 'cubeFaceList' must have the same number of elements.");
            }
            // Clearing first keeps description i in line with face i after the loop below.
            mediaContentDescriptionList.Clear();
            cubeInUseFaceList = new List<CubeMapFace>(cubeFaceList);
            foreach (uint id in mediaToLoad)
            {
                mediaContentDescriptionList.Add(GetMediaCDToLoad(id));
            }
            // Providers are not reused: every media change disposes all of them and creates new
            // ones.
            PrepareTextureProviders();
        }

        private void PrepareTextureProviders()
        {
            foreach (ITextureProviderAdv textureProvider in textureProvidersList)
            {
                textureProvider.Dispose();
            }
            textureProvidersList.Clear();

            MediaContentDescription mediaCD;
            ITextureProviderAdv textureProvider1 = null;
            int i = 0;
            // The loop is bounded by the face count, which ChangeMedia has made equal to the
            // description count.
            for (i = 0; i < cubeInUseFaceList.Count; i++)
            {
                mediaCD = mediaContentDescriptionList[i];
                // Cube media uses the same static provider as pictures. A type not listed here
                // leaves textureProvider1 as it was after the previous face, so that provider is
                // added again, or null is added on the first face.
                switch (mediaCD.Type)
                {
                    case MediaType.Picture:
                        // The cube target is passed by ref together with the face, so each
                        // provider renders into its own face of the shared target.
                        textureProvider1 = new StaticTextureProviderAdv(ref drawTargetCube, cubeInUseFaceList[i],
                        desiredTextureSize, mediaCD, contentRegister, asynchronousLoad);
                        break;
                    case MediaType.Video:
                        textureProvider1 = new VideoTextureProviderAdv(ref drawTargetCube, cubeInUseFaceList[i],
                        desiredTextureSize, mediaCD, contentRegister, asynchronousLoad);
                        break;
                    case MediaType.Cube:
                        textureProvider1 = new StaticTextureProviderAdv(ref drawTargetCube, cubeInUseFaceList[i],
                        desiredTextureSize, mediaCD, contentRegister, asynchronousLoad);
                        break;
                }
                textureProvidersList.Add(textureProvider1);
            }
        }
    }
}
