/*
 * Two HUD text components: a fading elapsed-time readout and a "Game Paused" banner. The timer's
 * Update decides visibility from the player's showTime option and the game state, and sets a fade
 * target from the match state. Its PreDraw rebuilds the text from Core.ScoreEngine.timePlayed,
 * centres it and eases alpha toward that target. The paused banner is prepared only while the game
 * is paused.
 */
using System;
using Xen;
using Microsoft.Xna.Framework;
using Xen.Ex.Graphics2D;

namespace GameEngine
{
    public class OldHudTimer : OldHudComponent
    {
        float alpha = 0;
        float alphaTarget = 0;
        float alphaSpeed = 9;

        public OldHudTimer()
        {
            hudState = HudState.Playing;
        }

        public override void PreDraw(Xen.FrameState state)
        {
            // Hours and minutes are omitted when zero, and each part is padded to two digits. For
            // example, 1 h 5 min 7 s gives "01h 05m 07s", and 7 s alone gives "07s".
            string timeString = "Time elapsed: ";

            TimeSpan timeElapsed = Core.ScoreEngine.timePlayed;
            timeString += timeElapsed.Hours > 0 ? timeElapsed.Hours.ToString("0#") + "h " : "";
            timeString += timeElapsed.Minutes > 0 ? timeElapsed.Minutes.ToString("0#") + "m " : "";
            timeString += timeElapsed.Seconds.ToString("0#") + "s";

            superSprite.SetText(timeString);

            Vector2 sizeScale = superSprite.Size;

            // Size is measured from the raw text before the processed string is set. Subtracting
            // half the normalized size centres the text on (0.75, 0.08).
            Vector2 timeLocation = new Vector2(0.75f - sizeScale.X / Core.GraphicsEngine.ScreenSize.X / 2, 0.08f - sizeScale.Y / Core.GraphicsEngine.ScreenSize.Y / 2);

            superSprite.SetText(MenuStringManager.StringProcess(timeString));
            superSprite.Position = timeLocation;

            // alphaSpeed × dt is the eased fraction, about 0.15 per frame at 60 fps.
            alpha = MathHelper.SmoothStep(alpha, alphaTarget, alphaSpeed * state.DeltaTimeSeconds);

            Color col = Core.MenuGraphics.TextColor;
            col.A = (byte)(col.A * alpha);
            
            superSprite.Color = col;
            

            base.PreDraw(state);
        }

        public override UpdateFrequency Update(Xen.UpdateState updateState)
        {

            MatchStateInfo matchState = Core.MatchManager.MatchState;
            // display or not timer on hud
            if (Core.SessionManager.GetCurrentActivePlayer().Options.showTime &&
                (Core.GameStateManager.CurrentGameState == GameState.Play ||
                Core.GameStateManager.CurrentGameState == GameState.TransitionToGame))
            {
                IsVisible = true;
            }
            else 
            {
                IsVisible = false;
            }
            if (Core.GameStateManager.CurrentGameState == GameState.Menu)
            {
                IsVisible = false;
            }

            // display or not timer on hud
            if(matchState == MatchStateInfo.Playing || 
                matchState == MatchStateInfo.Complete || 
                matchState == MatchStateInfo.Finished)
            {
                alphaTarget = 1;
            }
            else alphaTarget = 0;

            // Resetting alpha in PreStart makes the timer fade in from zero once the match is
            // Playing.
            if (matchState == MatchStateInfo.PreStart)
            {
                alpha = 0;
            }

            return base.Update(updateState);
        }
    }

    public class HudPaused : OldHudComponent
    {
        public HudPaused()
        {
            hudState = HudState.Playing;
        }

        public override void PreDraw(Xen.FrameState state)
        {
            // Returns before base.PreDraw, so nothing is prepared outside Pause.
            if(Core.GameStateManager.CurrentGameState != GameState.Pause) return;
            superSprite.SetText("Game Paused");
            superSprite.Position = getScreenSafeLocation(ScreenLocation.Middle);
            superSprite.Color = Color.Cyan;
            superSprite.Scale = 2.0f * Vector2.One;
            base.PreDraw(state);
        }
    }
}
