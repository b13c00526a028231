using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

namespace GameEngine
{
    /// <summary>
    /// Information of a 3D sound effect
    /// </summary>
    public class SoundEffectInstance3D
    {
        /// <summary>
        /// Instance of the 3D sound effect
        /// </summary>
        public SoundEffectInstance SoundEffectInstance;

        /// <summary>
        /// The sound emitter of the sound
        /// </summary>
        public AudioEmitter Emmiter;

        /// <summary>
        /// Starts empty for every instance, so each sound owns its own listener list.
        /// </summary>
        public List<AudioListener> Listeners;

        public SoundEffectInstance3D(SoundEffectInstance sound, AudioEmitter emitter)
        {
            SoundEffectInstance = sound;
            Emmiter = emitter;
            Listeners = new List<AudioListener>();
        }
    }
}
