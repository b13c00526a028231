/*
 * Holds the numbers that lay out menu entries, the column wave and the selection particles, and
 * eases a live copy toward a target layout. createCopy takes an independent snapshot. updateTo,
 * called repeatedly, moves each float a fixed fraction of the remaining gap, so the values close
 * in on the target without a set end time.
 */
using Microsoft.Xna.Framework;

namespace GameEngine.Menus.MenuLayouts
{
    public class MenuLayoutConfig
    {
        public float entryPositionStartX;
        public float entryPositionSpacingX;
        public int entryPositionCount;

        // column wave params
        public float wavePhase;
        public float waveOffsetY;
        public float waveFrequency;
        public float waveAmplitude;
        public float waveSpeedX;

        // entry selection particle params
        public float selectedEntryParticleOffsetX;

        public Microsoft.Xna.Framework.Color particlesDefaultColor;

        public MenuLayoutConfig(float entryPositionStartX_, float entryPositionSpacingX_, int entryPositionCount_,
            float wavePhase_, float waveOffsetY_, float waveFrequency_, float waveAmplitude_, float waveSpeedX_,
            float selectedEntryParticleOffsetX_, Color particlesDefaultColor_)
        {
            this.entryPositionStartX = entryPositionStartX_;
            this.entryPositionSpacingX = entryPositionSpacingX_;
            this.entryPositionCount = entryPositionCount_;

            this.wavePhase = wavePhase_;
            this.waveOffsetY = waveOffsetY_;
            this.waveFrequency = waveFrequency_;
            this.waveAmplitude = waveAmplitude_;
            this.waveSpeedX = waveSpeedX_;

            this.selectedEntryParticleOffsetX = selectedEntryParticleOffsetX_;
            this.particlesDefaultColor = particlesDefaultColor_;
        }

        /// <summary>
        /// All fields are value types, so the copy shares no state with this one.
        /// </summary>
        public MenuLayoutConfig createCopy()
        {
            MenuLayoutConfig newMenuLayoutConfig = new MenuLayoutConfig(this.entryPositionStartX, this.entryPositionSpacingX, this.entryPositionCount,
                                                                        this.wavePhase, this.waveOffsetY, this.waveFrequency, this.waveAmplitude, this.waveSpeedX,
                                                                        this.selectedEntryParticleOffsetX, this.particlesDefaultColor);
            return newMenuLayoutConfig;
        }

        public void updateTo(MenuLayoutConfig targetConfig)
        {
            // Default step of 0.01: a start X of 0 aiming at 100 becomes 1 after one call and 1.99
            // after two.
            this.updateTo(targetConfig, 0.01f);
        }

        /// <summary>
        /// A progress of 0 leaves everything unchanged, and a progress of 1 jumps straight to the
        /// target.
        /// </summary>
        public void updateTo(MenuLayoutConfig targetConfig, float progress)
        {
            this.entryPositionStartX += progress * (targetConfig.entryPositionStartX - this.entryPositionStartX);
            this.entryPositionSpacingX += progress * (targetConfig.entryPositionSpacingX - this.entryPositionSpacingX);
            // The entry count is an integer and is copied outright rather than eased.
            this.entryPositionCount = targetConfig.entryPositionCount;

            this.wavePhase += progress * (targetConfig.wavePhase - this.wavePhase);
            this.waveOffsetY += progress * (targetConfig.waveOffsetY - this.waveOffsetY);
            this.waveFrequency += progress * (targetConfig.waveFrequency - this.waveFrequency);
            this.waveAmplitude += progress * (targetConfig.waveAmplitude - this.waveAmplitude);
            this.waveSpeedX += progress * (targetConfig.waveSpeedX - this.waveSpeedX);

            this.selectedEntryParticleOffsetX += progress * (targetConfig.selectedEntryParticleOffsetX - this.selectedEntryParticleOffsetX);
            // Colour moves five times faster than the floats, 0.05 per call at the default step.
            this.particlesDefaultColor = Color.Lerp(this.particlesDefaultColor, targetConfig.particlesDefaultColor, 5 * progress);
        }


    }
}
