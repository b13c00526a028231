/*
 * Provides the main menu's Press Start entry, which can fade its selected color to transparent
 * over half a second. StartFadeOut arms the timer, and each Update then lowers the remaining time
 * and scales SelectedColor's alpha to match.
 */
#region Using Statements
using Microsoft.Xna.Framework;
#endregion // Using Statements

namespace GameEngine
{
    internal class EntryStart : MenuEntry
    {
        private const float FadeOutTime = 0.5f; //seconds
        private bool _startFadeOut;
        private float _fadeOutRemainingTime;

        public EntryStart(Vector2 Position)
            : base(AllMenus.MainMenu, "Press Start", Position)
        {

        }

        public override void OnSelect()
        {
            base.OnSelect();
        }

        public override Xen.UpdateFrequency Update(Xen.UpdateState state)
        {
            if (_startFadeOut)
            {
                _fadeOutRemainingTime -= state.DeltaTimeSeconds;
                if (_fadeOutRemainingTime < 0.0f) _fadeOutRemainingTime = 0.0f;
                float fadePercent = _fadeOutRemainingTime / FadeOutTime;
                // Example: with 0.25 s left the fraction is 0.5, giving alpha 127; the clamp at
                // zero stops the alpha from going negative.
                SelectedColor.A = (byte)(fadePercent * 255.0f);
            }
            return base.Update(state);
        }

        public void StartFadeOut()
        {
            // Later calls do not restart a fade that is already running.
            if (_startFadeOut) return;

            _startFadeOut = true;
            _fadeOutRemainingTime = FadeOutTime;
        }

    }
}
