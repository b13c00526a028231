/*
 * Turns an input value into a bounded output by summing proportional, integral and derivative
 * terms, keeping a running integral and the previous input between calls. Both calculate methods
 * share that state, so each result depends on every earlier call until reset clears it. Limits
 * come from the constructor or the setter methods and can be changed at any time.
 */
using System;
using Microsoft.Xna.Framework;

namespace GameEngine
{
    public class PIDFilter
    {
        public float P = 1.0f;
        public float I = 1.0f;
        public float D = 0.1f;

        public float resultMax = 1.0f;
        public float resultMin = -1.0f;

        float integral = 0.0f;
        public float integralMax = 1.0f;
        public float integralMin = -1.0f;
        float lastValue = 0.0f;
        /// <summary>
        /// Runs the three-gain constructor first, then replaces the default integral and result
        /// limits.
        /// </summary>
        public PIDFilter(float pValue, float iValue, float dValue,
                         float iMin, float iMax,
                         float rMin, float rMax) : this(pValue, iValue, dValue)
        {
            integralMin = iMin;
            integralMax = iMax;
            resultMin = rMin;
            resultMax = rMax;
        }

        public PIDFilter(float pValue, float iValue, float dValue)
        {
            P = pValue;
            I = iValue;
            D = dValue;
        }

        public void setResultLimits(float resultMin_, float resultMax_)
        {
            resultMin = resultMin_;
            resultMax = resultMax_;
        }

        public void setIntegralLimits(float integralMin_, float integralMax_)
        {
            integralMin = integralMin_;
            integralMax = integralMax_;
        }

        public float calculate(float value)
        {
            integral += value;
            integral = MathHelper.Clamp(integral, integralMin, integralMax);
            // With the defaults (P 1, I 1, D 0.1) and a first input of 0.5 after reset: integral
            // 0.5, result 0.5 + 0.05 + 0.5 = 1.05, clamped to 1.0.
            float result = P * value + D * (value - lastValue) + I * integral;
            result = MathHelper.Clamp(result, resultMin, resultMax);
            lastValue = value;
            return result;
        }

        public float calculateNoLimits(float value)
        {
            // Nothing is clamped here, so the integral can grow past integralMin/integralMax; the
            // next calculate call pulls it back inside.
            integral += value;
            float result = P * value + D * (value - lastValue) + I * integral;
            lastValue = value;
            return result;
        }


        [Obsolete("P filter")]
        public static float calculateOnTheFly(float value, float pValue, float minOut, float maxOut)
        {
            return MathHelper.Clamp(pValue * value, minOut, maxOut);
        }

        public void reset()
        {
            lastValue = 0.0f;
            integral = 0.0f;
        }
    }
}
