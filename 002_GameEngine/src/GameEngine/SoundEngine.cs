/*
 * Loads a fixed set of sound effects by name and plays them as instances kept in a list capped at
 * MaxSoundEffects. PlaySound maps logical event names to one of the loaded sounds with a fixed
 * pitch, then creates, configures and starts an instance. Each Update disposes and drops instances
 * that have stopped. Switching IsEnabled pauses or resumes every tracked instance, and a sound
 * started while disabled is paused straight away. Initiallize must run first so that LoadContent
 * fills the sound table; until then PlaySound finds no sounds and returns null.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Audio;
using Xen;

namespace GameEngine
{
    public class SoundEngine : IContentOwner, IUpdate
    {
        /// <summary>
        /// Acts only on a real change, so setting the same value twice does not pause or resume
        /// anything again.
        /// </summary>
        protected bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                if (value && !_isEnabled)
                    ResumeAllSounds();
                else if (!value && _isEnabled)
                    PauseAllSounds();

                _isEnabled = value;
            }
        }

        /// <summary>
        /// Reads and writes XNA's process-wide SoundEffect.MasterVolume, so it affects every sound
        /// effect in the process and not only this engine's instances.
        /// </summary>
        public float EffectsVolume
        {
            get { return SoundEffect.MasterVolume; }
            set { SoundEffect.MasterVolume = value; }
        }

        #region Variables

        private readonly List<SoundEffectInstance> _soundInstances;
        private readonly Dictionary<string, SoundEffect> _soundEffects;
        private bool _isEnabled;
        /// <summary>
        /// Upper limit on tracked instances, also used as the starting capacity of both
        /// collections.
        /// </summary>
        const int MaxSoundEffects = 256;

        #endregion Variables

        private List<string> _sfxTestList;
        /// <summary>
        /// Names that PlaySound was asked for but that were never loaded, each recorded once.
        /// </summary>
        private List<string> _missingSounds = new List<string>();

        #region Constructors

        public SoundEngine()
        {
            _isEnabled = true;
            _soundInstances = new List<SoundEffectInstance>(MaxSoundEffects);
            _soundEffects =
                new Dictionary<string, SoundEffect>(MaxSoundEffects);
        }

        #endregion Constructors

        /// <summary>
        /// Loads content synchronously through the loader manager, which calls LoadContent with
        /// this game's content manager.
        /// </summary>
        public void Initiallize()
        {
            Core.LoaderManager.SynchronousLoadContent(this, Core.GameEngine.Content);
        }

        /// <summary>
        /// Clearing first means a repeated LoadContent call reloads the sounds instead of hitting
        /// LoadSound's duplicate check.
        /// </summary>
        public void LoadContent(ContentState state)
        {
            _soundEffects.Clear();

            LoadSound("GameStart", state);
            LoadSound("ChipFlip5", state);
            LoadSound("MenuAction", state);
            LoadSound("Complete11", state);
        }

        /// <summary>
        /// Loading one name twice throws; assets are read from the Sounds content folder under the
        /// given name.
        /// </summary>
        private void LoadSound(string soundName, ContentState state)
        {
            if (_soundEffects.ContainsKey(soundName))
            {
                throw new System.InvalidOperationException(string.Format("Sound '{0}' has already been loaded", soundName));
            }

            _soundEffects.Add(soundName, state.Load<SoundEffect>("Sounds//" + soundName));
        }

        /// <summary>
        /// Stops and disposes every current instance before a match starts.
        /// </summary>
        public void PrepareMatch()
        {
            StopAllSounds();
        }

        #region Update & Dispose

        public UpdateFrequency Update(UpdateState state)
        {
            CheckFinishedActiveInstances();
            return UpdateFrequency.Stop;
        }

        /// <summary>
        /// The i-- after RemoveAt rechecks the element that shifted into slot i. If instances 0 and
        /// 1 have both stopped, removing 0 moves 1 down to index 0, and the loop checks it next.
        /// </summary>
        private void CheckFinishedActiveInstances()
        {
            for (int i = 0; i < _soundInstances.Count; i++)
            {
                if ((_soundInstances[i]).State == SoundState.Stopped)
                {
                    _soundInstances[i].Dispose();
                    _soundInstances.RemoveAt(i);
                    i--;
                }
            }
        }

        #endregion Update & Dispose

        #region Playing

        /// <summary>
        /// Short overloads fill in volume 1, pitch 0, pan 0 and no looping.
        /// </summary>
        public SoundEffectInstance PlaySound(string soundName)
        {
            return PlaySound(soundName, 1, 0, 0, false);
        }

        public SoundEffectInstance PlaySound(string soundName, bool loop)
        {
            return PlaySound(soundName, 1, 0, 0, loop);
        }

        public SoundEffectInstance PlaySound(string soundName, float volume)
        {
            return PlaySound(soundName, volume, 0, 0, false);
        }

        public SoundEffectInstance PlaySound(string soundName, float volume, bool loop)
        {
            return PlaySound(soundName, volume, 0, 0, loop);
        }

        /// <summary>
        /// Known logical names are rewritten to a loaded sound and their pitch argument is
        /// replaced; "MenuUp", for example, plays ChipFlip5 at pitch 0.8. "Complete" also forces
        /// volume to 0.75. Any other name keeps the caller's values and must match a loaded sound
        /// exactly.
        /// </summary>
        public SoundEffectInstance PlaySound(string soundName, float volume, float pitch, float pan, bool loop)
        {
            if (soundName == "MenuAccept")
            {
                soundName = "MenuAction";
                pitch = 0f;
            }
            else if (soundName == "MenuCancel")
            {
                soundName = "MenuAction";
                pitch = 0.2f;
            }
            else if (soundName == "MenuUp")
            {
                soundName = "ChipFlip5";
                pitch = 0.8f;
            }
            else if (soundName == "MenuDown")
            {
                soundName = "ChipFlip5";
                pitch = 0.6f;
            }
            else if (soundName == "MenuRight")
            {
                soundName = "ChipFlip5";
                pitch = 0.3f;
            }
            else if (soundName == "MenuLeft")
            {
                soundName = "ChipFlip5";
                pitch = 0.2f;
            }
            else if (soundName == "PuzzleFlip")
            {
                soundName = "ChipFlip5";
                pitch = -0.7f;
            }
            else if (soundName == "PuzzlePause")
            {
                soundName = "MenuAction";
                pitch = 0.2f;
            }
            else if (soundName == "PuzzleSelectionMoveVertical")
            {
                soundName = "ChipFlip5";
                pitch = 0.8f;
            }
            else if (soundName == "PuzzleSelectionMoveHorizontal")
            {
                soundName = "ChipFlip5";
                pitch = 0.8f;
            }
            else if (soundName == "PuzzleChipMoveVertical")
            {
                soundName = "ChipFlip5";
                pitch = 0.4f;
            }
            else if (soundName == "PuzzleChipMoveHorizontal")
            {
                soundName = "ChipFlip5";
                pitch = 0.4f;
            }
            else if (soundName == "PuzzleChipFlipVertical")
            {
                soundName = "ChipFlip5";
                pitch = 0.1f;
            }
            else if (soundName == "PuzzleChipFlipHorizontal")
            {
                soundName = "ChipFlip5";
                pitch = 0.1f;
            }
            else if (soundName == "PuzzleShowSolution")
            {
                soundName = "ChipFlip5";
                pitch = -0.5f;
            }
            else if (soundName == "PuzzleHideSolution")
            {
                soundName = "ChipFlip5";
                pitch = -0.2f;
            }
            else if (soundName == "PuzzleSizeIncrease")
            {
                soundName = "ChipFlip5";
                pitch = -1f;
            }
            else if (soundName == "PuzzleSizeDecrease")
            {
                soundName = "ChipFlip5";
                pitch = -0.7f;
            }
            else if (soundName == "GameStart")
            {
                soundName = "GameStart";
                pitch = 0f;
            }
            else if (soundName == "PuzzleScramble")
            {
                soundName = "ChipFlip5";
                pitch = 0.0f;
            }
            else if (soundName == "MenuOptions")
            {
                soundName = "MenuAction";
                pitch = 0f;
            }
            else if (soundName == "MenuCredits")
            {
                soundName = "MenuAction";
                pitch = 0f;
            }
            else if (soundName == "PuzzleShowHint")
            {
                soundName = "MenuAction";
                pitch = 0.2f;
            }
            else if (soundName == "PuzzleCompleteContinue")
            {
                soundName = "MenuAction";
                pitch = 0f;
            }
            else if (soundName == "PuzzleComplete")
            {
                soundName = "Complete11";
                pitch = 0f;
            }
            else if (soundName == "Complete")
            {
                soundName = "Complete9";
                soundName = "Complete11";
                pitch = 0f;
                volume = 0.75f;
            }
            else
            {

            }

            // When the cap is reached the call returns null and nothing plays, so callers must
            // allow for a null result.
            if (_soundInstances.Count >= MaxSoundEffects)
                return null;

            SoundEffect soundEffect;

            // An unknown name returns null and is added to _missingSounds only if it is not
            // already there.
            if (!_soundEffects.TryGetValue(soundName, out soundEffect))
            {
                bool soundFound = false;
                foreach (string item in _missingSounds)
                {
                    if (item.CompareTo(soundName) == 0)
                    {
                        soundFound = true;
                        break;
                    }
                }
                if (!soundFound) _missingSounds.Add(soundName);
                return null;
            }

            SoundEffectInstance soundEffectInstance = soundEffect.CreateInstance();
            soundEffectInstance.Volume = volume;
            soundEffectInstance.Pitch = pitch;
            soundEffectInstance.Pan = pan;
            soundEffectInstance.IsLooped = loop;
            soundEffectInstance.Play();
            // Started and then paused at once while disabled, so re-enabling resumes it along with
            // all the others.
            if (!IsEnabled) soundEffectInstance.Pause();
            _soundInstances.Add(soundEffectInstance);

            return soundEffectInstance;
        }

        #endregion Playing

        #region SoundControl

        public void ResumeAllSounds()
        {
            foreach (SoundEffectInstance si in _soundInstances)
            {
                si.Resume();
            }
        }

        public void PauseAllSounds()
        {
            foreach (SoundEffectInstance si in _soundInstances)
            {
                si.Pause();
            }
        }

        /// <summary>
        /// Every tracked instance is stopped, disposed and removed, including any that a caller
        /// still holds from PlaySound.
        /// </summary>
        public void StopAllSounds()
        {
            foreach (SoundEffectInstance si in _soundInstances)
            {
                si.Stop();
                si.Dispose();
            }
            _soundInstances.Clear();
        }

        #endregion
    }
}
