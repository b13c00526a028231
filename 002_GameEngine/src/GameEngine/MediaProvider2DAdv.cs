namespace GameEngine
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    using Xen;
    using Xen.Camera;
    using Xen.Graphics;

    /// <summary>
    ///     An extension of the MediaProvider base class to
    ///     support 2D rendering
    /// </summary>
    public class MediaProvider2DAdv : MediaProvider
    {
        /// <summary>
        ///     A media ContentDescription that tells everyone
        ///     all about the image being drawn
        /// </summary>
        private MediaContentDescription mediaContentDescription;

        /// <summary>
        ///     The Size of the texture we want to see
        /// </summary>
        private Vector2 desiredTextureSize;

        /// <summary>
        ///     The Texture onto which the
        ///     ImageProviders draw there picture
        /// </summary>
        private DrawTargetTexture2D drawTarget2D;

        /// <summary>
        ///     The ImageProvider which takes
        ///     over the rendering of the media content
        /// </summary>
        private ITextureProviderAdv textureProvider;

        /// <summary>
        ///     Constructor that should load a random media
        /// </summary>
        /// <param name="desiredTextureSize">
        ///     The desired size of the Texture we want to get
        /// </param>
        /// <param name="mediaTheme">
        ///     The mediaTheme of the content we want to get
        /// </param>
        /// <param name="mediaTypeList">
        ///     Allowed types to get in, ie we want no video,
        ///     no image, ...
        /// </param>
        /// <param name="allowRepeatedImages">
        ///     Should we get resurrecteded images
        /// </param>
        /// <param name="exceptionList">
        ///     A list of id's who we do not want to see...
        /// </param>
        /// <param name="contentRegister">
        ///     A ContretRegister for disposal of model images
        /// </param>
        /// <param name="asynchronousLoad">
        ///     Should we load async
        /// </param>
        public MediaProvider2DAdv(
            Vector2 desiredTextureSize,
            MediaTheme mediaTheme,
            System.Collections.Generic.List<MediaType> mediaTypeList,
            bool allowRepeatedImages,
            System.Collections.Generic.List<uint> exceptionList,
            ContentRegister contentRegister,
            bool asynchronousLoad)
            : this(
                desiredTextureSize,
                mediaTheme,
                mediaTypeList,
                allowRepeatedImages,
                exceptionList,
                MediaContentDescription.InvalidMediaID,
                constructorType.LoadRandomMedia,
                contentRegister,
                asynchronousLoad)
        {
        }

        /// <summary>
        ///     Constructor that loads one specific media
        /// </summary>
        public MediaProvider2DAdv(
            Vector2 desiredTextureSize,
            uint mediaToLoad,
            ContentRegister contentRegister,
            bool asynchronousLoad)
            : this(
                desiredTextureSize,
                MediaTheme.Random,
                new System.Collections.Generic.List<MediaType>(),
                true,
                null,
                mediaToLoad,
                constructorType.LoadSpecificMedia,
                contentRegister,
                asynchronousLoad)
        {
        }

        /// <summary>
        ///     Constructor that takes a constructorType as input parameter
        /// </summary>
        /// <param name="desiredTextureSize">
        ///     The desired size of the Texture we want to get
        /// </param>
        /// <param name="mediaTheme">
        ///     The mediaTheme of the content we want to get
        /// </param>
        /// <param name="mediaTypeList">
        ///     Allowed types to get in, ie we want no video,
        ///     no image, ...
        /// </param>
        /// <param name="allowRepeatedImages">
        ///     Should we get resurrecteded images
        /// </param>
        /// <param name="exceptionList">
        ///     A list of id's who we do not want to see...
        /// </param>
        /// <param name="mediaToLoad">
        ///     Do you want to load specific content?
        /// </param>
        /// <param name="constructorType">
        ///     What kind of constructor do we choose?
        /// </param>
        /// <param name="contentRegister">
        ///     A ContretRegister for disposal of model images
        /// </param>
        /// <param name="asynchronousLoad">
        ///     Should we load async
        /// </param>
        protected MediaProvider2DAdv(
            Vector2 desiredTextureSize,
            MediaTheme mediaTheme,
            System.Collections.Generic.List<MediaType> mediaTypeList,
            bool allowRepeatedImages,
            System.Collections.Generic.List<uint> exceptionList,
            uint mediaToLoad,
            constructorType constructorType,
            ContentRegister contentRegister,
            bool asynchronousLoad)
            : base(mediaTheme, mediaTypeList, allowRepeatedImages, exceptionList, contentRegister, asynchronousLoad)
        {
            // The size is stored before ChangeMedia runs, because PrepareTextureProviders passes
            // it to every provider.
            this.desiredTextureSize = desiredTextureSize;

            ////initalize the base draw target
            this.drawTarget2D = new DrawTargetTexture2D(
                new Camera2D(), (int)desiredTextureSize.X, (int)desiredTextureSize.Y);

            // The draw target must exist before this switch, since the providers receive it by
            // ref. Its size is truncated to int, so 256.7 x 128.2 gives 256 x 128.
            switch (constructorType)
            {
                case constructorType.DontLoadMedia:
                    break;
                case constructorType.LoadRandomMedia:
                    this.ChangeMedia();
                    break;
                case constructorType.LoadSpecificMedia:
                    this.ChangeMedia(mediaToLoad);
                    break;
            }
        }

        /// <summary>
        ///     Calculates if the content was loaded successful
        /// </summary>
        /// <returns>
        ///     A boolean, false for not yet loaded
        ///     correctly, true for prepared
        /// </returns>
        public override bool isLoadingComplete()
        {
            // With no provider, as after DontLoadMedia, loading counts as complete.
            if (this.textureProvider != null)
            {
                return this.textureProvider.loadingComplete;
            }

            return true;
        }

        /// <summary>
        ///     Prepares the Texture-provider with the serialized
        ///     mediaContentDescription
        /// </summary>
        private void PrepareTextureProviders()
        {
            if (this.textureProvider != null)
            {
                // The old provider is disposed before a new one takes over the same draw target.
                this.textureProvider.Dispose();
            }

            switch (this.mediaContentDescription.Type)
            {
                case MediaType.Picture:
                    // Passed by ref, so the provider gets the field itself; a reassignment in its
                    // constructor replaces this instance's draw target.
                    this.textureProvider =
                        new StaticTextureProviderAdv(
                            ref this.drawTarget2D, this.desiredTextureSize, this.mediaContentDescription,this.contentRegister, this.asynchronousLoad);
                    break;
                // Unlike MediaProvider2D, cube media is accepted here and drawn with the same
                // static provider as pictures.
                case MediaType.Cube:
                    this.textureProvider =
                        new StaticTextureProviderAdv(
                            ref this.drawTarget2D, this.desiredTextureSize, this.mediaContentDescription, this.contentRegister, this.asynchronousLoad);
                    break;
                // Video content shares the draw target as well, so GetTexture stays the same
                // object across media types.
                case MediaType.Video:
                    this.textureProvider =
                        new VideoTextureProviderAdv(
                            ref this.drawTarget2D, this.desiredTextureSize, this.mediaContentDescription, this.contentRegister, this.asynchronousLoad);
                    break;
            }
        }

        /// <summary>
        ///     Function that changes the mediaContent which is about to be
        ///     rendered.
        ///     Gets a RANDOM CONTENT DESCRIPTION
        /// </summary>
        public void ChangeMedia()
        {
            // Picks a random allowed description and loads it through the id overload.
            this.ChangeMedia(this.GetRandomMediaCDToLoad().MediaID);
        }

        /// <summary>
        ///     Function that changes the mediaContent which is about to be
        ///     rendered.
        ///     Gets a SPECIFIC CONTENT DESCRIPTION
        /// </summary>
        /// <param name="MediaToLoad">
        ///     The ID of the needed MediaContentDescription
        /// </param>
        public void ChangeMedia(uint MediaToLoad)
        {
            // The description must be set before PrepareTextureProviders, which switches on its
            // Type.
            this.mediaContentDescription = this.GetMediaCDToLoad(MediaToLoad);
            this.PrepareTextureProviders();
        }

        /// <summary>
        ///     Little helper function to return the availiable Texture
        /// </summary>
        /// <returns>
        ///     A texture drawn by a ImageProvider
        /// </returns>
        public Texture2D GetTexture()
        {
            // Returns the draw target's texture, which exists even when no provider was created.
            return this.drawTarget2D.GetTexture();
        }

        /// <summary>
        ///     The prepare draw function is typically called from the
        ///     overarching rendering class.
        ///     It allows your instance to prepare data for drawing for example
        ///     it can be used to prepare textures for drawing.
        /// </summary>
        /// <param name="state">
        ///     Holds information that is relevant for the graphics engine.
        /// </param>
        public override void PreDraw(FrameState state)
        {
            if (this.textureProvider != null)
            {
                this.textureProvider.PreDraw(state);
            }
        }

        /// <summary>
        ///     Inherited dispose function from the class MediaProvider
        /// </summary>
        public override void Dispose()
        {
            // The draw target is owned and disposed here. The providers only draw into it, so it
            // is disposed whether or not one exists.
            this.drawTarget2D.Dispose();
            if (this.textureProvider != null)
            {
                this.textureProvider.Dispose();
            }

            // Nulled so PreDraw and isLoadingComplete stop using the disposed provider.
            this.textureProvider = null;
        }

        /// <summary>
        ///     Is called by the GameComponent to stop the MediaContent.
        /// </summary>
        public override void Pause()
        {
            // Needs a provider. After DontLoadMedia or Dispose, textureProvider is null.
            this.textureProvider.Pause();
        }

        /// <summary>
        ///     Is called by the GameComponent to resume the MediaContent.
        /// </summary>
        public override void Resume()
        {
            this.textureProvider.Resume();
        }

        /// <summary>
        ///     An enum that specifies the type of the constructor!
        /// </summary>
        protected enum constructorType
        {
            /// <summary>
            ///     Enum for indicating that we desire for loading any Random
            ///     Content
            /// </summary>
            LoadRandomMedia = 0,
            
            /// <summary>
            ///     Enum for indicating that we desire to load a specific
            ///     media content
            /// </summary>
            LoadSpecificMedia = 1,
            
            /// <summary>
            ///     Enum for indicating that we don't want to load any media content and
            ///     we prefer to do so by-hand
            /// </summary>
            DontLoadMedia = 2
        }
    }
}
