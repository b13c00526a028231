using Microsoft.Xna.Framework;

namespace GameEngine
{
    /// <summary>
    /// Filter that adds proportional differential integral to the difference of inputs
    /// </summary>
    public class PIDFilter3D
    {
        //lower filters
        public PIDFilter pidX;
        public PIDFilter pidY;
        public PIDFilter pidZ;
        
        /// <summary>
        /// Creates a PID with limits
        /// </summary>
        public PIDFilter3D(float pValue, float iValue, float dValue, float iMin, float iMax, float rMin, float rMax)
        {
            // Each axis gets its own filter, so the integral and differential state of X, Y and Z
            // never mix.
            pidX = new PIDFilter(pValue, iValue, dValue, iMin, iMax, rMin, rMax);
            pidY = new PIDFilter(pValue, iValue, dValue, iMin, iMax, rMin, rMax);
            pidZ = new PIDFilter(pValue, iValue, dValue, iMin, iMax, rMin, rMax);
        }

        /// <summary>
        /// Creates a PID with limits
        /// </summary>
        public PIDFilter3D(Vector3 pValue, Vector3 iValue, Vector3 dValue, Vector3 iMin, Vector3 iMax, Vector3 rMin, Vector3 rMax)
        {
            // Gains and limits are taken per component, so each axis can be tuned separately.
            pidX = new PIDFilter(pValue.X, iValue.X, dValue.X, iMin.X, iMax.X, rMin.X, rMax.X);
            pidY = new PIDFilter(pValue.Y, iValue.Y, dValue.Y, iMin.Y, iMax.Y, rMin.Y, rMax.Y);
            pidZ = new PIDFilter(pValue.Z, iValue.Z, dValue.Z, iMin.Z, iMax.Z, rMin.Z, rMax.Z);
        }

        /// <summary>
        /// Creates a PID with undefined limits
        /// </summary>
        public PIDFilter3D(float pValue, float iValue, float dValue)
        {
            // These filters start with no limits; call setResultLimits or setIntegralLimits to add
            // them.
            pidX = new PIDFilter(pValue, iValue, dValue);
            pidY = new PIDFilter(pValue, iValue, dValue);
            pidZ = new PIDFilter(pValue, iValue, dValue);
        }

        /// <summary>
        /// Creates a PID with undefined limits
        /// </summary>
        public PIDFilter3D(Vector3 pValue, Vector3 iValue, Vector3 dValue)
        {
            pidX = new PIDFilter(pValue.X, iValue.X, dValue.X);
            pidY = new PIDFilter(pValue.Y, iValue.Y, dValue.Y);
            pidZ = new PIDFilter(pValue.Z, iValue.Z, dValue.Z);
        }
        /// <summary>
        /// Sets the values to wich the result value will be clamped
        /// </summary>
        /// <param name="resultMin_">minimum clamp value</param>
        /// <param name="resultMax_">maximum clamp value</param>
        public void setResultLimits(float resultMin_, float resultMax_)
        {
            // The same scalar limits apply to all three axes.
            pidX.setResultLimits(resultMin_, resultMax_);
            pidY.setResultLimits(resultMin_, resultMax_);
            pidZ.setResultLimits(resultMin_, resultMax_);
        }

        /// <summary>
        /// Sets the values to wich the result value will be clamped
        /// </summary>
        /// <param name="resultMin_">minimum clamp value</param>
        /// <param name="resultMax_">maximum clamp value</param>
        public void setResultLimits(Vector3 resultMin_, Vector3 resultMax_)
        {
            pidX.setResultLimits(resultMin_.X, resultMax_.X);
            pidY.setResultLimits(resultMin_.Y, resultMax_.Y);
            pidZ.setResultLimits(resultMin_.Z, resultMax_.Z);
        }

        /// <summary>
        /// Sets the values to wich the integral value will be clamped
        /// </summary>
        /// <param name="integralMin_">minimum clamp value for integral</param>
        /// <param name="integralMax_">maximum clamp value for integral</param>
        public void setIntegralLimits(float integralMin_, float integralMax_)
        {
            pidX.setIntegralLimits(integralMin_, integralMax_);
            pidY.setIntegralLimits(integralMin_, integralMax_);
            pidZ.setIntegralLimits(integralMin_, integralMax_);
        }

        /// <summary>
        /// Sets the values to wich the integral value will be clamped
        /// </summary>
        /// <param name="integralMin_">minimum clamp value for integral</param>
        /// <param name="integralMax_">maximum clamp value for integral</param>
        public void setIntegralLimits(Vector3 integralMin_, Vector3 integralMax_)
        {
            pidX.setIntegralLimits(integralMin_.X, integralMax_.X);
            pidY.setIntegralLimits(integralMin_.Y, integralMax_.Y);
            pidZ.setIntegralLimits(integralMin_.Z, integralMax_.Z);
        }

        /// <summary>
        /// Calculates PID WITH limits
        /// </summary>
        public Vector3 calculate(Vector3 value)
        {
            // Each axis filter is advanced exactly once per call. Calling the single-axis filters
            // directly as well would advance their state twice in that step.
            Vector3 result = new Vector3();
            result.X = pidX.calculate(value.X);
            result.Y = pidY.calculate(value.Y);
            result.Z = pidZ.calculate(value.Z);
            return result;
        }

        /// <summary>
        /// Calculates PID BUT WITHOUT limits
        /// </summary>
        public Vector3 calculateNoLimits(Vector3 value)
        {
            Vector3 result = new Vector3();
            result.X = pidX.calculateNoLimits(value.X);
            result.Y = pidY.calculateNoLimits(value.Y);
            result.Z = pidZ.calculateNoLimits(value.Z);
            return result;
        }

        /// <summary>
        /// Resets all the internal values that account for the integral and differential parts of PID.
        /// </summary>
        public void reset()
        {
            // Clears the accumulated state of all three axes together, so no axis carries old
            // history into the next run.
            pidX.reset();
            pidY.reset();
            pidZ.reset();
        }
    }
}
