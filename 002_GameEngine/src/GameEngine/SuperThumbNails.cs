/*
 * Extends the thumbnail browser with a tinted bar drawn behind the thumbnails and an announcement
 * of the selected item's author and name. A timer counts seconds since the last selection change.
 * Once the timer passes the fade-out delay plus the fade-out time, one HudAnnounce is built and
 * handed to the global manager. Past the delay alone, the bar fades toward transparent. Selecting
 * a thumbnail resets the timer and fades the previous announcement. ShoutAnnounce jumps the timer
 * to the delay. Exit fades the announcement and stops new ones from being added.
 */
using System;
using System.Collections.Generic;
using Xen;
using Xen.Ex.Graphics2D;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using GameEngine.GlobalComponents;

namespace GameEngine
{
    /// <summary>
    /// Class that enhances ThumbNail with the ability to shout a big fat text announcement when glancing on a mail thumbnail
    /// </summary>
    public class SuperThumbNails : ThumbNails
    {
        HudAnnounce lastAnnounce;
        TextureAdv transparentBar;
        /// <summary>
        /// These defaults are overwritten in the constructor with the inherited fadeOutTime,
        /// fadeInTime and noInputFadeOutTimeOut.
        /// </summary>
        float bgCountToFadeOut = 6.3f;
        float bgFadeOutTime = 0.7f;
        float bgFadeInTime = 0.5f;
        float bgTimeSinceLastInput = 0;

        /// <summary>
        /// Limits each selection to one announcement; ShoutAnnounce and SetSelectedThumbNail clear
        /// it so a new one can follow.
        /// </summary>
        bool announcePerformed = false;

        float alphaTransparency = 1;

        bool exiting = false;

        public SuperThumbNails(List <uint> ReviewMediaList)
            : base(ReviewMediaList)
        {
            // Size passed to the bar: 1 in X and 5% more than ThumbNailMaxHeight in Y.
            Vector2 doubleNormal = new Vector2(1f, ThumbNailMaxHeight * 1.05f) ;

            bgFadeOutTime = fadeOutTime;
            bgFadeInTime = fadeInTime;
            bgCountToFadeOut = noInputFadeOutTimeOut;
            transparentBar = new TextureAdv("OverlayIcons/centerInfoBar", sCenter, AnchorPoint.Center, Color.CornflowerBlue.ToVector4() * 0.75f, doubleNormal);
            Core.LoaderManager.SynchronousLoadContent(this, Core.GameEngine.Content);
        }

        public override void PreDraw(FrameState state)
        {
            base.PreDraw(state);
        }
        public override void Draw(DrawState state)
        {
            transparentBar.Draw(state);
            base.Draw(state);
        }

        public void ShoutAnnounce()
        {
            if (lastAnnounce != null)
                lastAnnounce.ForceFadeOut();

            timeSinceLastInput = noInputFadeOutTimeOut;

            // Putting the timer right at the delay starts the bar fade-out on the next frame, and
            // the announcement appears bgFadeOutTime seconds later.
            bgTimeSinceLastInput = bgCountToFadeOut;
            announcePerformed = false;
        }

        public override UpdateFrequency Update(UpdateState state)
        {
            bgTimeSinceLastInput += state.DeltaTimeSeconds;
            if (bgTimeSinceLastInput > bgCountToFadeOut + bgFadeOutTime && !announcePerformed)
            {
                announcePerformed = true;

                MediaContentDescription mediaDesc = mediaProviders[selectedThumbNail].GetOwnMediaContentDescription();
                //Create announce
                lastAnnounce = new HudAnnounce(new HudAnnounceConfig
                {
                    AnnounceText = MenuStringManager.StringProcess("Author: ") + mediaDesc.Author + Environment.NewLine + MenuStringManager.StringProcess("Name: ") + mediaDesc.Name,
                    AnnounceType = AnnounceType.Image
                });
                // After Exit the announcement is still built and announcePerformed set, but it is
                // never added to the global manager.
                if (!exiting)
                    Core.GlobalManager.AddGameObject(lastAnnounce);
            }


            if (bgTimeSinceLastInput > bgCountToFadeOut)
                alphaTransparency = MathHelper.Lerp(alphaTransparency, 0, state.DeltaTimeSeconds / bgFadeOutTime);
            else
            {
                alphaTransparency = MathHelper.Lerp(alphaTransparency, 1, state.DeltaTimeSeconds / bgFadeInTime);
            }


            transparentBar.AlphaTransparency = alphaTransparency;

            return base.Update(state);
        }

        public override void SetSelectedThumbNail(int selectedThumbNail)
        {

            announcePerformed = false;
            if (lastAnnounce != null)
                lastAnnounce.ForceFadeOut();

            // Zeroing the timer fades the bar back in and delays the next announcement by the full
            // delay plus fade-out time.
            bgTimeSinceLastInput = 0;
            base.SetSelectedThumbNail(selectedThumbNail);
        }

        public override void Exit()
        {
            if (lastAnnounce != null)
                lastAnnounce.ForceFadeOut();

            exiting = true;
            base.Exit();
        }
    }
}
