/*
 * Shows the elapsed play time as HUD text in the top-right corner, and shows or hides it by game
 * state and match state. Each Update rebuilds the text from the score engine's time and sets
 * visibility from the active player's show-time option and the current game state. Only when the
 * match state has changed since the previous Update does it replace the running effects with a
 * smooth opacity shift toward 1 or 0.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using GameEngine.HUD;
using GameEngine.HUD.Effects;
using Xen;
using Xen.Ex;

namespace GameEngine
{
    public class HudTimer : HudTextComponent
    {
        MatchStateInfo _lastMatchState;
        MatchStateInfo _currentMatchState;

        public HudTimer() : base(new Vector2(0.8f,0.95f), 0, AnchorPoint.TopRight, "", Core.MenuGraphics.TextColor.ToVector4())
        {
            _lastMatchState = MatchStateInfo.NotInMatch;
            _currentMatchState = Core.MatchManager.MatchState;
        }

        public override UpdateFrequency Update(UpdateState updateState)
        {	        
            //Normal time update.
            string str = "Time:"+Core.MenuGraphics.spacing;			
			TimeSpan i = Core.ScoreEngine.timePlayed;
			// Each part is padded to two digits, and hours and minutes are left out when zero. So
			// 1h 0m 7s becomes "01h 07s" and 45 seconds becomes "45s".
			str += (i.Hours > 0 ? i.Hours.ToString("0#") + "h " : "");
			str += (i.Minutes > 0 ? i.Minutes.ToString("0#") + "m " : "");
			str += i.Seconds.ToString("0#") + "s";
			SetText(str);

            _currentMatchState = Core.MatchManager.MatchState;

            if (Core.SessionManager.GetCurrentActivePlayer().Options.showTime
                && (Core.GameStateManager.CurrentGameState == GameState.Play
                || Core.GameStateManager.CurrentGameState == GameState.TransitionToGame
                || Core.GameStateManager.CurrentGameState == GameState.Transition))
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

            // _lastMatchState starts as NotInMatch, so the first Update that sees any other state
            // triggers an opacity shift. Comparing against the previous state keeps the effect
            // from being restarted every frame.
            if (_currentMatchState != _lastMatchState)
            {
                if (_currentMatchState == MatchStateInfo.Playing ||
                    _currentMatchState == MatchStateInfo.Complete ||
                    _currentMatchState == MatchStateInfo.Finished)
                {
                    ClearEffects();
                    AddEffect(new BaseOpacityShift(base.Transparency, 1, HudEffectsMotion.Smooth, 1));
                }
                else
                {
                    ClearEffects();
                    AddEffect(new BaseOpacityShift(base.Transparency, 0, HudEffectsMotion.Smooth, 1));
                }

                // PreStart is not in the fade-in set, so a fade-out has just been queued. Clearing
                // it and setting transparency to 0 hides the timer at once instead.
                if (_currentMatchState == MatchStateInfo.PreStart)
                {
                    this.ClearEffects();
                    this.Transparency=0;
                }
            }
            _lastMatchState = _currentMatchState;

		    return base.Update(updateState);
        }

    }

}
