/*
 * Shows a timed on-screen announcement made of a stripe, an icon and a text line, plus extra text
 * for the score and music-comment types, which slide sideways while they fade in, hold and fade
 * out. Static slot flags allow only one announcement per screen slot at a time. A new instance
 * retries TryLock in each Update until its slot is free and GlobalAnnounceLock is off, and it
 * neither draws nor advances its clock before then. Once it holds the slot, Update moves every
 * component's effects forward and adds to a timer. When the timer reaches fade-in + hold +
 * fade-out, the instance disposes its components, removes itself from the global manager, frees
 * the slot and sets HasFadedOut. ForceFadeOut shortens whatever time is left to a half-second
 * fade.
 */
using System;
using System.Collections.Generic;
using GameEngine.HUD;
using GameEngine.HUD.Effects;
using GameEngine.LOGiC;
using Microsoft.Xna.Framework;
using Xen;

namespace GameEngine.GlobalComponents
{
    public class HudAnnounce : GameObjectDrawable2D
    {
        /// <summary>
        /// Set by ForceFadeOut so that a second call returns at once instead of restarting the
        /// fade.
        /// </summary>
        private bool _fadingOut = false;
        /// <summary>
        /// True only while this instance owns its slot; Draw, PreDraw and the timer all wait on it.
        /// </summary>
        private bool _announceLock = false;
        /// <summary>
        /// Seconds counted only while the slot is held, so queued announcements keep their full
        /// duration.
        /// </summary>
        private float _timeSpent = 0;
        private readonly HudTextComponent _hudText;
        private readonly HudTextureComponent _hudIcon;
        private readonly HudTextureComponent _hudStripe;
        private Curve _motionCurve;
        private readonly HudTextComponent _hudTextScore;
        private readonly HudTextComponent _hudTextScoreTime;
        private readonly HudTextComponent _hudTextScoreMoves;
        private readonly HudTextComponent _musicComments;
        /// <summary>
        /// Total lifetime. For example, FadeInTime 0.5, AnnounceTime 2 and FadeOutTime 0.5 give 3
        /// seconds.
        /// </summary>
        private readonly float _timeToAnnounce;

        protected SuperSpriteText SuperAnnounce;
        private readonly AnnounceType _announceType;
        protected float AnnounceSmoothState = 0;

        protected Vector2 AnnouncePosition;
        protected Vector2 IconDefaultSize;

        /// <summary>
        /// Checks only the four slot flags; GlobalAnnounceLock does not count toward this result.
        /// </summary>
        public static bool IsAnyAnnounceRunning
        {
            get { return (_centerAnnounceLock || _miscAnnounceLock || _musicAnnounceLock || _bottomAnnounceLock); }
        }

        public bool HasFadedOut;

        /// <summary>
        /// While true, TryLock grants no slot, so waiting announcements stay hidden and frozen;
        /// ones that already hold a slot carry on.
        /// </summary>
        public static bool GlobalAnnounceLock = false;

        /// <summary>
        /// These flags are shared by every instance. Music and MusicWithComments share the music
        /// slot; Image, MiscBottomLeft, Stats and ImageAndScore share the bottom slot; Misc and
        /// MiscCenterLeft each have a slot of their own.
        /// </summary>
        private static bool _musicAnnounceLock = false;
        private static bool _miscAnnounceLock = false;
        private static bool _centerAnnounceLock = false;
        private static bool _bottomAnnounceLock = false;

        /// <summary>
        /// Claims the slot that matches this instance's type if it is free and the global lock is
        /// off. If the global lock is on, _announceLock is left as it was and returned unchanged. A
        /// type with no case never gets a slot and never shows.
        /// </summary>
        private bool TryLock()
        {
            bool locked = false;

            if (!GlobalAnnounceLock)
            {
                switch (_announceType)
                {
                    case AnnounceType.Image:
                        if (_bottomAnnounceLock == false)
                        {
                            _bottomAnnounceLock = true;
                            locked = true;
                        }
                        break;
                    case AnnounceType.Misc:
                        if (_miscAnnounceLock == false)
                        {
                            _miscAnnounceLock = true;
                            locked = true;
                        }
                        break;
                    case AnnounceType.MiscCenterLeft:
                        if (_centerAnnounceLock == false)
                        {
                            _centerAnnounceLock = true;
                            locked = true;
                        }
                        break;
                    case AnnounceType.MiscBottomLeft:
                        if (_bottomAnnounceLock == false)
                        {
                            _bottomAnnounceLock = true;
                            locked = true;
                        }
                        break;
                    case AnnounceType.Stats:
                        if (_bottomAnnounceLock == false)
                        {
                            _bottomAnnounceLock = true;
                            locked = true;
                        }
                        break;
                    case AnnounceType.MusicWithComments:
                        if (_musicAnnounceLock == false)
                        {
                            _musicAnnounceLock = true;
                            locked = true;
                        }
                        break;
                    case AnnounceType.Music:
                        if (_musicAnnounceLock == false)
                        {
                            _musicAnnounceLock = true;
                            locked = true;
                        }
                        break;
                    case AnnounceType.ImageAndScore:
                        if (_bottomAnnounceLock == false)
                        {
                            _bottomAnnounceLock = true;
                            locked = true;
                        }
                        break;
                }

                // Stores the outcome even when it is false, so a taken slot leaves this instance
                // waiting for the next frame.
                _announceLock = locked;
            }

            return _announceLock;
        }

        /// <summary>
        /// Clears the shared flag for this type's slot and this instance's own flag; Update calls
        /// it only once the announcement has run its full time.
        /// </summary>
        private void Unlock()
        {
            switch (_announceType)
            {
                case AnnounceType.Image:
                    _bottomAnnounceLock = false;
                    break;
                case AnnounceType.Misc:
                    _miscAnnounceLock = false;
                    break;
                case AnnounceType.MiscCenterLeft:
                    _centerAnnounceLock = false;
                    break;
                case AnnounceType.MiscBottomLeft:
                    _bottomAnnounceLock = false;
                    break;
                case AnnounceType.Stats:
                    _bottomAnnounceLock = false;
                    break;
                case AnnounceType.MusicWithComments:
                    _musicAnnounceLock = false;
                    break;
                case AnnounceType.Music:
                    _musicAnnounceLock = false;
                    break;
                case AnnounceType.ImageAndScore:
                    _bottomAnnounceLock = false;
                    break;
            }

            _announceLock = false;
        }

        /// <summary>
        /// Builds every component and queues all its effects up front. For ImageAndScore,
        /// config.AnnounceText must hold a media id that uint.Parse accepts, or the constructor
        /// throws.
        /// </summary>
        public HudAnnounce(HudAnnounceConfig config)
            : base()
        {
            _announceLock = false;

            _announceType = config.AnnounceType;
            this.Position = config.Position;
            _timeToAnnounce = (config.FadeInTime + config.AnnounceTime + config.FadeOutTime);
            _timeSpent = 0;
            _motionCurve = Core.GraphicsEngine.AnnounceCurve;

            // The media id in AnnounceText is swapped for difficulty labels, which are abbreviated
            // to E/N/H at low resolution. Each label line pairs with one line of the score columns
            // built below.
            if (_announceType == AnnounceType.ImageAndScore)
            {
                uint mediaId = uint.Parse(config.AnnounceText);
                var mediaContentDescription = MediaProvider.GetMediaContentDescription(mediaId);
                var sharedScoresEasy = Core.SharedScoreManager.GetSharedScore(new List<uint>() { mediaId }, Dificulty.Easy);
                var sharedScoresNormal = Core.SharedScoreManager.GetSharedScore(new List<uint>() { mediaId }, Dificulty.Normal);
                var sharedScoresHard = Core.SharedScoreManager.GetSharedScore(new List<uint>() { mediaId }, Dificulty.Hard);

                config.AnnounceText = string.Empty;

                if(Core.GraphicsEngine.IsLowResolution)
                    config.AnnounceText = ("E :" + Environment.NewLine + "N :" + Environment.NewLine + "H :");
                else
                    config.AnnounceText = ("Easy :" + Environment.NewLine + "Normal :" + Environment.NewLine + "Hard :");

                // One line per difficulty: the time as formatted by FormatTimeSpanShort followed
                // by the holder's gamertag in parentheses, or "-" when that difficulty has no
                // shared score. For example, 125 seconds gives "2m 5s (tag)".
                var scoreTimeText = (
                    (sharedScoresEasy != null ? (FormatTimeSpanShort(sharedScoresEasy.SecondsTaken) + " (" + sharedScoresEasy.SecondsTakenGamertag + ")") : "-") +
                    Environment.NewLine +
                    (sharedScoresNormal != null ? (FormatTimeSpanShort(sharedScoresNormal.SecondsTaken) + " (" + sharedScoresNormal.SecondsTakenGamertag + ")") : "-") +
                    Environment.NewLine +
                    (sharedScoresHard != null ? (FormatTimeSpanShort(sharedScoresHard.SecondsTaken) + " (" + sharedScoresHard.SecondsTakenGamertag + ")") : "-")
                );

                var scoreMovesText = (
                    (sharedScoresEasy != null ? (sharedScoresEasy.MovesMade + " moves (" + sharedScoresEasy.MovesMadeGamertag + ")") : "-") +
                    Environment.NewLine +
                    (sharedScoresNormal != null ? (sharedScoresNormal.MovesMade + " moves (" + sharedScoresNormal.MovesMadeGamertag + ")") : "-") +
                    Environment.NewLine +
                    (sharedScoresHard != null ? (sharedScoresHard.MovesMade + " moves (" + sharedScoresHard.MovesMadeGamertag + ")") : "-")
                );
                // Both score columns sit at the same position; Draw shows only one of them, so
                // they never overlap on screen.
                _hudTextScoreTime = new HudTextComponent(Core.GraphicsEngine.IsLowResolution ? new Vector2(0.2f, 0.15f) : new Vector2(0.2f, 0.15f), 0, AnchorPoint.Left, scoreTimeText, config.TextColor.ToVector4());
                _hudTextScoreMoves = new HudTextComponent(Core.GraphicsEngine.IsLowResolution ? new Vector2(0.2f, 0.15f) : new Vector2(0.2f, 0.15f), 0, AnchorPoint.Left, scoreMovesText, config.TextColor.ToVector4());

                // Right-anchored credit that reads "Video by" or "Image by" with the author on the
                // next line.
                var mediaType = mediaContentDescription.Type == MediaType.Video ? "Video" : "Image";
                var scoreText = (mediaType + " by" + Environment.NewLine + mediaContentDescription.Author);
                _hudTextScore = new HudTextComponent(Core.GraphicsEngine.IsLowResolution ? new Vector2(0.85f, 0.15f) : new Vector2(0.8f, 0.15f), 0, AnchorPoint.Right, scoreText, config.TextColor.ToVector4());
            }
			else if (_announceType == AnnounceType.MusicWithComments)
            {
				// Keeps the configured vertical position but moves the comment text's left edge to
				// 0.07 at low resolution or 0.1 otherwise.
				string musicText = config.ExtraHudText;
				Vector2 origin = config.Position;
				origin.X = Core.GraphicsEngine.IsLowResolution ? 0.07f : 0.1f;
				_musicComments = new HudTextComponent(origin, 0, AnchorPoint.Left, musicText, config.TextColor.ToVector4());
			}

            // Created after the ImageAndScore branch, so that type's main text is the difficulty
            // labels and not the media id.
            _hudText = new HudTextComponent(config.Position, Orientation, config.AnchorPoint, config.AnnounceText, config.TextColor.ToVector4());

            // The stripe spans the full width and is 1.75 times as tall as the text, centered
            // horizontally on the text's row; a text height of 0.04 gives a stripe 0.07 tall.
            Vector2 stripeSize = new Vector2(1f, 1.75f * _hudText.Size.Y);
            Vector2 stripePosition = new Vector2(0.5f, config.Position.Y);
            _hudStripe = new HudTextureComponent(config.StripeName, stripePosition, Orientation, AnchorPoint.Center, stripeSize, config.StripeColor.ToVector4());

            // Converts the configured anchor to the text's left edge. The icon is right-anchored
            // there, so it sits just left of the text. Its 36x36 pixel size is divided by the
            // screen size; at 1280x720 that gives about (0.028, 0.05).
            Vector2 logoOffsetPosition;
            AnchorSystem.ChangeAnchorPoint(config.AnchorPoint, AnchorPoint.Left, config.Position, out logoOffsetPosition, 0, _hudText.Size);
            _hudIcon = new HudTextureComponent(config.IconName, logoOffsetPosition, Orientation, AnchorPoint.Right, new Vector2(36, 36) / Core.GraphicsEngine.ScreenSize, config.IconColor.ToVector4());

            float fadeInTime = config.FadeInTime;
            float announceTime = config.AnnounceTime;
            float fadeOutTime = config.FadeOutTime;

            // The slide runs for the whole lifetime, the same length as the fade-in, delay and
            // fade-out chain added next, so both finish together.
            _hudText.AddEffect(new BaseTranslation(new Vector2(0.08f, 0), _motionCurve, _timeToAnnounce));

            _hudText.AddEffect(
                    new BaseOpacityShift(0, 1, HudEffectsMotion.Smooth, fadeInTime),
                    new BaseDelay(announceTime),
                    new BaseOpacityShift(1, 0, HudEffectsMotion.Smooth, fadeOutTime)
                );

            // The icon slides half as far as the text (0.04 against 0.08) and scales up from zero
            // instead of fading.
            _hudIcon.AddEffect(new BaseTranslation(new Vector2(0.04f, 0), _motionCurve, _timeToAnnounce));
            _hudIcon.AddEffect(
                    new BaseScale(Vector2.Zero, Vector2.One, HudEffectsMotion.Smooth, fadeInTime),
                    new BaseDelay(announceTime),
                    new BaseScale(Vector2.One, Vector2.Zero, HudEffectsMotion.Smooth, fadeOutTime)
                );

            _hudStripe.AddEffect(
                    new BaseOpacityShift(0, 1, HudEffectsMotion.Smooth, fadeInTime),
                    new BaseDelay(announceTime),
                    new BaseOpacityShift(1, 0, HudEffectsMotion.Smooth, fadeOutTime)
                );

            // The extra text components get the same slide and fade as the main text, so they move
            // and fade in step with it.
            if (_announceType == AnnounceType.ImageAndScore)
            {
                _hudTextScore.AddEffect(new BaseTranslation(new Vector2(0.08f, 0), _motionCurve, _timeToAnnounce));
                _hudTextScore.AddEffect(
                    new BaseOpacityShift(0, 1, HudEffectsMotion.Smooth, fadeInTime),
                    new BaseDelay(announceTime),
                    new BaseOpacityShift(1, 0, HudEffectsMotion.Smooth, fadeOutTime)
                );

                _hudTextScoreTime.AddEffect(new BaseTranslation(new Vector2(0.08f, 0), _motionCurve, _timeToAnnounce));
                _hudTextScoreTime.AddEffect(
                    new BaseOpacityShift(0, 1, HudEffectsMotion.Smooth, fadeInTime),
                    new BaseDelay(announceTime),
                    new BaseOpacityShift(1, 0, HudEffectsMotion.Smooth, fadeOutTime)
                );

                _hudTextScoreMoves.AddEffect(new BaseTranslation(new Vector2(0.08f, 0), _motionCurve, _timeToAnnounce));
                _hudTextScoreMoves.AddEffect(
                    new BaseOpacityShift(0, 1, HudEffectsMotion.Smooth, fadeInTime),
                    new BaseDelay(announceTime),
                    new BaseOpacityShift(1, 0, HudEffectsMotion.Smooth, fadeOutTime)
                );
            }
			else if(_announceType == AnnounceType.MusicWithComments)
			{
				_musicComments.AddEffect(new BaseTranslation(new Vector2(0.08f, 0), _motionCurve, _timeToAnnounce));
				_musicComments.AddEffect(
					new BaseOpacityShift(0, 1, HudEffectsMotion.Smooth, fadeInTime),
					new BaseDelay(announceTime),
					new BaseOpacityShift(1, 0, HudEffectsMotion.Smooth, fadeOutTime)
				);
			}
        }

        /// <summary>
        /// Splits seconds into hours, minutes and seconds and drops leading zero units: 3725 gives
        /// "1h 2m 5s", 125 gives "2m 5s" and 0 gives "0s".
        /// </summary>
        private string FormatTimeSpanShort(int totalSeconds)
        {
            int hours = totalSeconds / 3600;
            int mins = (totalSeconds % 3600) / 60;
            int secs = totalSeconds % 60;

            string result = "";

            if (hours > 0)
            {
                result += hours + "h ";
                result += mins + "m ";
                result += secs + "s";
            }
            else if (mins > 0)
            {
                result += mins + "m ";
                result += secs + "s";
            }
            else
            {
                result += secs + "s";
            }

            return result;
        }

        /// <summary>
        /// The stripe is drawn first so the icon and text land on top of it.
        /// </summary>
        public override void Draw(DrawState state)
        {
            if (!_announceLock)
                return;

            _hudStripe.Draw(state);
            _hudIcon.Draw(state);
            _hudText.Draw(state);

            if (_announceType == AnnounceType.ImageAndScore)
            {
                _hudTextScore.Draw(state);
                // Picks the time or moves column each frame from MediaGallery.ShowTimeScores; both
                // columns are always updated, so switching mid-announcement shows the column at
                // the same point in its fade.
                if(MediaGallery.ShowTimeScores)
                    _hudTextScoreTime.Draw(state);
                else
                    _hudTextScoreMoves.Draw(state);
            }
			else if(_announceType == AnnounceType.MusicWithComments)
			{
				_musicComments.Draw(state);
			}
        }

        /// <summary>
        /// Prepares both score columns, whichever one Draw will show.
        /// </summary>
        public override void PreDraw(FrameState state)
        {
            if (!_announceLock)
                return;

            _hudStripe.PreDraw(state);
            _hudIcon.PreDraw(state);
            _hudText.PreDraw(state);

            if (_announceType == AnnounceType.ImageAndScore)
            {
                _hudTextScore.PreDraw(state);
                _hudTextScoreTime.PreDraw(state);
                _hudTextScoreMoves.PreDraw(state);
            }
			else if (_announceType == AnnounceType.MusicWithComments)
			{
				_musicComments.PreDraw(state);
			}
        }

        /// <summary>
        /// While the slot is not yet held, only the lock is retried; time and effects stay frozen,
        /// so the announcement starts from its beginning once it gets the slot.
        /// </summary>
        public override UpdateFrequency Update(UpdateState state)
        {
            if (!_announceLock)
            {
                if (TryLock() == false)
                    return base.Update(state);
            }

            _timeSpent += state.DeltaTimeSeconds;

            _hudStripe.Update(state);
            _hudIcon.Update(state);
            _hudText.Update(state);

            if (_announceType == AnnounceType.ImageAndScore)
            {
                _hudTextScore.Update(state);
                _hudTextScoreTime.Update(state);
                _hudTextScoreMoves.Update(state);
            }
			else if (_announceType == AnnounceType.MusicWithComments)
			{
				_musicComments.Update(state);
			}

			// Freeing the slot here lets the next waiting announcement of the same slot claim it
			// in its own Update.
			if (_timeSpent >= _timeToAnnounce)
            {
                Dispose();
                Core.GlobalManager.RemoveGameObject(this);
                Unlock();
                HasFadedOut = true;
            }

            return base.Update(state);
        }

        /// <summary>
        /// Replaces every component's effects with a 0.5 second fade, or a shrink for the icon,
        /// starting from its current state. It then sets the timer so exactly 0.5 seconds remain:
        /// with a 3 second total, _timeSpent becomes 2.5.
        /// </summary>
        public void ForceFadeOut()
        {
            if (_fadingOut)
                return;

            _hudStripe.ClearEffects();
            _hudStripe.AddEffect(
                            new BaseOpacityShift(_hudStripe.Transparency, 0, HudEffectsMotion.Smooth, 0.5f)
                        );

            _hudText.ClearEffects();
            _hudText.AddEffect(
                            new BaseOpacityShift(_hudText.Transparency, 0, HudEffectsMotion.Smooth, 0.5f)
                        );

            _hudIcon.ClearEffects();
            _hudIcon.AddEffect(
                            new BaseScale(_hudIcon.Scale, Vector2.Zero, HudEffectsMotion.Smooth, 0.5f)
                        );

            if (_announceType == AnnounceType.ImageAndScore)
            {
                _hudTextScore.ClearEffects();
                _hudTextScore.AddEffect(
                                new BaseOpacityShift(_hudTextScore.Transparency, 0, HudEffectsMotion.Smooth, 0.5f)
                            );

                _hudTextScoreTime.ClearEffects();
                _hudTextScoreTime.AddEffect(
                                new BaseOpacityShift(_hudTextScoreTime.Transparency, 0, HudEffectsMotion.Smooth, 0.5f)
                            );

                _hudTextScoreMoves.ClearEffects();
                _hudTextScoreMoves.AddEffect(
                                new BaseOpacityShift(_hudTextScoreMoves.Transparency, 0, HudEffectsMotion.Smooth, 0.5f)
                            );
            }
			else if (_announceType == AnnounceType.MusicWithComments)
			{
				_musicComments.ClearEffects();
				_musicComments.AddEffect(
								new BaseOpacityShift(_musicComments.Transparency, 0, HudEffectsMotion.Smooth, 0.5f)
							);
			}

            _timeSpent = _timeToAnnounce - 0.5f;
            _fadingOut = true;  
        }

        /// <summary>
        /// Disposes only the optional components created for this type; for every other type those
        /// fields were never assigned.
        /// </summary>
        public override void Dispose()
        {
            _hudText.Dispose();
            _hudIcon.Dispose();
            _hudStripe.Dispose();

            if (_announceType == AnnounceType.ImageAndScore)
            {
                _hudTextScore.Dispose();
                _hudTextScoreTime.Dispose();
                _hudTextScoreMoves.Dispose();
            }
			else if (_announceType == AnnounceType.MusicWithComments)
			{
				_musicComments.Dispose();
			}
        }

        /// <summary>
        /// Changes only the main text; the stripe height and icon position keep the values computed
        /// from the text at construction.
        /// </summary>
        public void SetText(string text)
        {
            _hudText.SetText(text);
        }
    }
}
