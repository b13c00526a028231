/*
 * Shows the moves counter as HUD text near the bottom-left, visible only when the active player's
 * showMoves option is on and the game state is Play or a transition. Each update rebuilds the text
 * from the score engine, then compares the match state with the previous frame's. On a change, it
 * fades the text in or out.
 */
using GameEngine.HUD;
using GameEngine.HUD.Effects;
using Microsoft.Xna.Framework;
using Xen;

namespace GameEngine
{
    public class HudMoves : HudTextComponent
    {
        /// <summary>
        /// Starting at NotInMatch means the first Update that sees any other match state counts as
        /// a change and starts a fade.
        /// </summary>
        MatchStateInfo _lastMatchState = MatchStateInfo.NotInMatch;
        MatchStateInfo _currentMatchState;
        public HudMoves()
            : base(new Vector2(0.2f, 0.95f), 0f, AnchorPoint.TopLeft, "", Core.MenuGraphics.TextColor.ToVector4())
        {
            _currentMatchState = Core.MatchManager.MatchState;
        }

        public override UpdateFrequency Update(UpdateState updateState)
        {
            string moves = "Moves:" + Core.MenuGraphics.spacing;
            moves += (Core.ScoreEngine.MovesCounter);
            SetText(moves);
            _currentMatchState = Core.MatchManager.MatchState;
            if (Core.SessionManager.GetCurrentActivePlayer().Options.showMoves && (Core.GameStateManager.CurrentGameState == GameState.Play ||
                Core.GameStateManager.CurrentGameState == GameState.TransitionToGame || Core.GameStateManager.CurrentGameState == GameState.Transition))
                IsVisible = true;
            else
                IsVisible = false;

            if (Core.GameStateManager.CurrentGameState == GameState.Menu)
                IsVisible = false;

            // Effects are replaced only when the match state changes, so the one-second fade can
            // run its course instead of being restarted every frame.
            if (_currentMatchState != _lastMatchState)
            {
                if (_currentMatchState == MatchStateInfo.Playing || _currentMatchState == MatchStateInfo.Complete || _currentMatchState == MatchStateInfo.Finished)
                {
                    ClearEffects();
                    AddEffect(new BaseOpacityShift(Transparency, 1, HudEffectsMotion.Smooth, 1));
                }
                else
                {
                    ClearEffects();
                    AddEffect(new BaseOpacityShift(Transparency, 0, HudEffectsMotion.Smooth, 1));
                }
                // PreStart overrides the fade-out just added: effects are cleared again and the
                // text becomes fully transparent at once.
                if(_currentMatchState == MatchStateInfo.PreStart)
                {
                    ClearEffects();
                    Transparency = 0;
                }
            }
            _lastMatchState = _currentMatchState;
            return base.Update(updateState);
        }
    }
}
