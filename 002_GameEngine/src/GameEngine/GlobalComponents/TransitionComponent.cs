/*
 * Draws a full-screen white overlay whose alpha fades between clear and opaque to cover game state
 * changes. Each frame it watches GameStateManager: entering Transition queues a fade to opaque,
 * and entering TransitionToGame or TransitionToMenu queues a fade to clear. A queued target is
 * taken only after the previous one is reached. Once a target is reached the state queue is
 * advanced, except that Transition is held while certain conditions last.
 */
using GameEngine.Shaders;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;
using Xen;
using Xen.Ex.Graphics2D;
using Xen.Graphics;

namespace GameEngine.GlobalComponents
{
    public class TransitionComponent : GameObjectDrawable
    {
        private const float AlphaThreshold = 0.001f;

        /// <summary>
        /// Seconds a fade takes. SmoothStep eases it, so at _timeTaken 0.416 the amount is about
        /// 0.5 and a fade from 0 to 1 is at about 0.5.
        /// </summary>
        private const float TransitionTime = 0.8321f;
        private readonly List<float> _targetAlphaList;

        private readonly ShaderElement _element;
        private readonly FullScreenTexture _shader;

        /// <summary>
        /// Seconds in a row that the advance conditions have held; the state moves on once this
        /// passes 0.1.
        /// </summary>
        private float _canTransitionCounter;

        private bool _transitionComplete = true;
        private float _timeTaken = 0;
        private GameState _lastGameState = null;

        /// <summary>
        /// Starts opaque, and the FadeOut call in the constructor queues 0, so the screen first
        /// fades from white to clear.
        /// </summary>
        private float _targetAlpha = 1f;
        private float _currentAlpha = 1f;
        private float _lastAlpha = 1f;

        public TransitionComponent()
        {
            var content = Core.GameEngine.Content;

            if (content == null) throw new ArgumentNullException();

            _targetAlphaList = new List<float>();

            FadeOut();

            _shader = new FullScreenTexture();
            _element = new ShaderElement(_shader, Core.GraphicsEngine.ScreenSize);
            _element.AlphaBlendState = AlphaBlendState.Alpha;

            _element.HorizontalAlignment = HorizontalAlignment.Stretch;
            _element.VerticalAlignment = VerticalAlignment.Stretch;

            Core.LoaderManager.SynchronousLoadContent(this, content);
        }

        public override void LoadContent(ContentState state)
        {
            _shader.DisplayTexture = state.Load<Texture2D>(@"SolidColors/white");
        }

        public override void Draw(DrawState state)
        {
            _shader.Alpha = _currentAlpha;
            _element.Draw(state);
        }

        public override UpdateFrequency Update(UpdateState state)
        {
            // Order matters: state changes queue new targets, a target is taken once the last is
            // reached, completion is checked, and only then is the alpha eased.
            CheckForTransitions();
            UpdateTargetAlphaList(state);
            CheckForTransitionCompletition();

            _timeTaken += state.DeltaTimeSeconds;

            float amount = MathHelper.Clamp(_timeTaken / TransitionTime, 0, 1);
            _currentAlpha = MathHelper.SmoothStep(_lastAlpha, _targetAlpha, amount);

            return base.Update(state);
        }

        private void CheckForTransitions()
        {
            GameState currentGameState = Core.GameStateManager.CurrentGameState;

            // _lastGameState starts null, so the first frame counts as a change.
            if (currentGameState != _lastGameState)
            {
                if (currentGameState == GameState.Transition)
                {
                    FadeIn();
                }
                if (currentGameState == GameState.TransitionToGame || currentGameState == GameState.TransitionToMenu)
                {
                    FadeOut();
                }
            }

            _lastGameState = currentGameState;
        }

        private void CheckForTransitionCompletition()
        {
            // Runs once per target, because _transitionComplete is cleared only when
            // UpdateTargetAlphaList takes a new target.
            if (MathHelper.Distance(_currentAlpha, _targetAlpha) < AlphaThreshold && !_transitionComplete)
            {
                if (Core.GameStateManager.CurrentGameState == GameState.Transition)
                {
                    GameState.Transition.IsComplete = true;
                }

                var waitOnImages = true;
                // waitOnImages is false only when Load is next and the media images are not loaded
                // yet, which keeps Transition from advancing.
                if (Core.GameStateManager.NextGameState == GameState.Load &&
                    !MediaLoaderComponent.ImagesLoaded)
                    waitOnImages = false;

                

                // In Transition the screen stays covered while a state change happened this frame,
                // storage work is pending, the Guide is open, images are awaited or the game is
                // shutting down. Other states, such as TransitionToGame reaching alpha 0, advance
                // after the 0.1 second delay.
                if (!(Core.GameStateManager.CurrentGameState == GameState.Transition &&
                    ((Core.GameStateManager.HasGameStateChanged ||
                    Core.StorageManager.AreTherePendingOperations() ||
                    Guide.IsVisible ||
                    waitOnImages == false) ||
                    Core.IsShuttingDown)))
                {
                    _canTransitionCounter += Core.TimeElapsed;

                    if (_canTransitionCounter > 0.1f)
                    {
                        Core.GameStateManager.SetNextGameState();
                        _transitionComplete = true;
                    }
                }
                else
                {
                    _canTransitionCounter = 0;
                }
            }

            // Hidden only once fully faded to clear with the transition complete, so nothing is
            // drawn between transitions.
            if (_targetAlpha == 0 && _transitionComplete)
            {
                IsVisible = false;
            }
            else
            {
                IsVisible = true;
            }
        }

        private void UpdateTargetAlphaList(UpdateState state)
        {
            // Example: opaque at 1 with [0] queued, _lastAlpha becomes 1, the target becomes 0 and
            // the timer restarts.
            if (MathHelper.Distance(_currentAlpha, _targetAlpha) < AlphaThreshold)
            {
                if (_targetAlphaList.Count > 0)
                {
                    _lastAlpha = _targetAlpha;
                    _targetAlpha = _targetAlphaList[0];

                    _targetAlphaList.RemoveAt(0);

                    _transitionComplete = false;
                    _timeTaken = 0;
                }
            }
        }

        private void FadeIn()
        {
            _targetAlphaList.Add(1f);
        }

        private void FadeOut()
        {
            _targetAlphaList.Add(0f);
        }
    }
}
