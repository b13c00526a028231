namespace GameEngine
{
    using System.Collections.Generic;

    using Microsoft.Xna.Framework;

    using global::GameEngine.Shaders;
    
    using Xen;
    using Xen.Ex.Graphics2D;
    using Xen.Graphics;

    /// <summary>
    ///     Creates and cares over Background MediaProvider
    /// </summary>
    public class ThumbNails : GameObjectDrawable
    {
        /// <summary>
        ///     A list of media providers, each one gets a thumb nail to display
        /// </summary>
        protected List<MediaProvider2DAdv> mediaProviders;

        /// <summary>
        ///     The list of media ids that are displayed
        /// </summary>
        private List<uint> viewImageList;

        /// <summary>
        ///     A list of elements that are rendered
        /// </summary>
        private List<ShaderElement> textureElements;
        /// <summary>
        /// mediaProviders, thumbShader and textureElements are parallel lists indexed like
        /// viewImageList.
        /// </summary>
        private List<FullScreenTexture> thumbShader;

        /// <summary>
        /// This fades towards 0 after noInputFadeOutTimeOut seconds without a selection, and back
        /// towards 1 after one.
        /// </summary>
        private float inputAlpha = 1f;

        protected float ThumbNailMaxHeight
        {
            get
            {
                return this.thumbSize.Y * this.thumbSizeBoost;
            }
        }

        //// fading out unchosen thumbNails
        protected float noInputFadeOutTimeOut = 2.3f, fadeOutTime = .7f, fadeInTime = .5f, timeSinceLastInput = 0f;

        /// <summary>
        ///     Size of the highlighted Texture
        /// </summary>
        private float thumbSizeBoost = 1.35f;

        /// <summary>
        /// Sizes are screen fractions. The height is scaled by the aspect ratio, so at 1.78 it
        /// becomes about 0.1.
        /// </summary>
        private Vector2 thumbSize = new Vector2(0.1f, 0.05625f * Core.GraphicsEngine.AspectRatio);
        private Vector2 thumbSpacing = new Vector2(0.02f, 0.00f);

        /// <summary>
        ///     Center of the ThumbnailArray
        /// </summary>
        public Vector2 sCenter = new Vector2(0.5f, 0.15f);

        /// <summary>
        ///     Item which is currently centered
        /// </summary>
        protected int selectedThumbNail;


        /// <summary>
        ///     Constructor
        /// </summary>
        /// <param name="ReviewMediaList">
        ///     A list of the uids of media content that should be
        ///     displayed
        /// </param>
        public ThumbNails(List<uint> ReviewMediaList)
        {
            this.mediaProviders = new List<MediaProvider2DAdv>();
            // The caller's list is kept by reference. Its count bounds the Draw loop.
            this.viewImageList = ReviewMediaList;
            this.textureElements = new List<ShaderElement>();
            this.selectedThumbNail = 0;
            this.thumbShader = new List<FullScreenTexture>();

            // Each call appends a full set of providers, shaders and elements, so this runs once
            // here.
            this.LoadThumbs();
        }


        /// <summary>
        ///     A Predraw method that is called by the enginge
        /// </summary>
        /// <param name="state">
        ///     Holds the informatio you need for hendling the graphical
        ///     Output
        /// </param>
        public override void PreDraw(FrameState state)
        {
            foreach (MediaProvider2DAdv tmpX in this.mediaProviders)
            {
                tmpX.PreDraw(state);
            }
        }

        /// <summary>
        ///     A Draw method that is called by the enginge
        /// </summary>
        /// <param name="state">
        ///     Holds the information you need for hendling the graphical
        ///     Output
        /// </param>
        public override void Draw(DrawState state)
        {
            // This needs the parallel lists to hold at least viewImageList.Count entries.
            for (int k = 0; k < this.viewImageList.Count; k++)
            {
                // The texture is rebound every draw so the element shows the provider's current
                // texture.
                this.thumbShader[k].DisplayTexture = this.mediaProviders[k].GetTexture();
                this.textureElements[k].Draw(state);
            }
        }

        /// <summary>
        ///     Selects the thumbnail that is moved to the center
        /// </summary>
        /// <param name="selectedThumbNail">
        ///     The index of the thumbnail to select
        /// </param>
        public virtual void SetSelectedThumbNail(int selectedThumbNail)
        {
            this.selectedThumbNail = selectedThumbNail;
            // Resetting the idle timer makes the thumbnails fade back in.
            this.timeSinceLastInput = 0;
        }

        /// <summary>
        ///     Function that is called to refresh the target size
        ///     and the target position of the thumbNailIdx
        ///     This hsould be called every udpate so it can be
        ///     animated
        /// </summary>
        /// <param name="state">
        ///     The update state-information, ie time
        /// </param>
        /// <returns>
        ///     The update frequency
        /// </returns>
        public override UpdateFrequency Update(UpdateState state)
        {
            this.timeSinceLastInput = this.timeSinceLastInput + state.DeltaTimeSeconds;
            if (this.timeSinceLastInput > this.noInputFadeOutTimeOut)
            {
                // This is an exponential approach and never reaches exactly 0. At 60 fps each
                // frame covers about 2.4% of the remaining gap, or 3.3% when fading in.
                this.inputAlpha = MathHelper.Lerp(this.inputAlpha, 0, state.DeltaTimeSeconds / this.fadeOutTime);
            }
            else
            {
                this.inputAlpha = MathHelper.Lerp(this.inputAlpha, 1, state.DeltaTimeSeconds / this.fadeInTime);
            }

            float distanceAlpha;

            for (int tmpX = 0; tmpX < this.textureElements.Count; tmpX++)
            {
                Vector2 targetSize, targetPos;
                this.CalculateTargetSizeAndPosition(tmpX, out targetSize, out targetPos);
                
                // At 60 fps the blend amount is 0.15, so elements ease towards their targets over
                // several frames.
                this.textureElements[tmpX].Size = Vector2.SmoothStep(textureElements[tmpX].Size, targetSize, 9 * state.DeltaTimeSeconds);
                this.textureElements[tmpX].Position = Vector2.SmoothStep(textureElements[tmpX].Position, targetPos, 9 * state.DeltaTimeSeconds);

                // Luegt so scheisse es isch eifach getuned bis es so aussieht als obs funktione tät
                distanceAlpha = 1 - (MathHelper.Distance(this.textureElements[tmpX].Position.X, this.sCenter.X - (this.thumbSize.X / 2)) / (this.sCenter.X));

                this.thumbShader[tmpX].Alpha = distanceAlpha * this.inputAlpha;
            }

            return base.Update(state);
        }

        /// <summary>
        ///     Calculates the target Size and the target Position
        ///     of the Thumbnail
        /// </summary>
        /// <param name="thumbNailIdx">
        ///     The Index
        ///     of the thumbnail
        /// </param>
        /// <param name="size">
        ///     The targeted size of the thumbnail depening
        ///     on the current selection
        /// </param>
        /// <param name="position">
        ///     The targeted position of the thumbnail
        ///     depening on the currently displayed thumbnail
        /// </param>
        private void CalculateTargetSizeAndPosition(int thumbNailIdx, out Vector2 size, out Vector2 position)
        {
            position = Vector2.Zero;
            size = Vector2.Zero;
            
            float sizeScale = 1;

            if (this.selectedThumbNail == thumbNailIdx)
            {
                sizeScale = this.thumbSizeBoost;
            }

            // This is the signed slot offset from the selection: negative to the left, positive to
            // the right.
            int alpha = thumbNailIdx - this.selectedThumbNail;
            position = Vector2.Zero;

            // For example, with the selection at 2, element 3 gets 0.5 + 1 × 0.12 - 0.05 = 0.57.
            // The selected one gets 0.5 - 0.135/2 = 0.4325.
            position.X = this.sCenter.X + (alpha * (this.thumbSize.X + this.thumbSpacing.X)) - ((sizeScale * this.thumbSize.X) / 2);
            position.Y = this.sCenter.Y - ((sizeScale * this.thumbSize.Y) / 2);
            size = this.thumbSize * sizeScale;
        }

        /// <summary>
        ///     Creates a media provider, a shader and an element for every thumbnail
        /// </summary>
        public void LoadThumbs()
        {
            // Media is sized in pixels for the boosted thumbnail, the largest it is drawn. For
            // example, 1280x720 with thumbSize (0.1, 0.1) gives 172.8x97.2.
            Vector2 ExtensionFactor = Core.GraphicsEngine.ScreenSize * this.thumbSizeBoost * this.thumbSize;

            for (int tmpX = 0; tmpX < this.viewImageList.Count; tmpX++)
            {
                this.mediaProviders.Add(new MediaProvider2DAdv(ExtensionFactor, this.viewImageList[tmpX], Core.GameEngine.Content, false));
                this.thumbShader.Add(new FullScreenTexture());
                this.textureElements.Add(new ShaderElement(this.thumbShader[tmpX], this.thumbSizeBoost * this.thumbSize, true));

                this.textureElements[tmpX].AlphaBlendState = AlphaBlendState.Alpha;
                Vector2 targetSize, targetPos;
                this.CalculateTargetSizeAndPosition(tmpX, out targetSize, out targetPos);
                this.textureElements[tmpX].Size = targetSize;
                this.textureElements[tmpX].Position = targetPos;

                // X starts at slot 0's target while Y is already final, so the thumbnails slide
                // out horizontally during the first updates.
                this.CalculateTargetSizeAndPosition(0, out targetSize, out targetPos);
                this.textureElements[tmpX].Position = new Vector2(targetPos.X, this.textureElements[tmpX].Position.Y);
            }
        }

        public override void Dispose()
        {
            // The providers are disposed, but the lists are not cleared.
            foreach (MediaProvider tmpX in this.mediaProviders)
            {
                tmpX.Dispose();
            }
        }

        public virtual void Exit()
        {
        }
    }
}
