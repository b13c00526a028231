using System;
using Microsoft.Xna.Framework;

namespace GameEngine
{
    public static class MyMathHelper
    {
        /// <summary>
        /// Every random helper draws from this single shared instance, so replacing it changes all
        /// of their sequences.
        /// </summary>
        public static Random Random = new Random();

        

        /// <summary>
        /// Clamps a float between a minimum and a maximum.
        /// </summary>
        /// <param name="value">The float to clamp</param>
        /// <param name="min">The smallest float</param>
        /// <param name="max">The highest float</param>
        /// <returns>Clamped float</returns>
        public static float Clamp(float value, float min, float max)
        {
            // When min > max, the max check runs first and wins.
            if (value > max) value = max;
            else if (value < min) value = min;

            return value;
        }

        public static float Pi = 3.14159265f;
        public static float HalfPi = 3.14159265f / 2.0f;
        public static float DoublePi = 3.14159265f * 2.0f;

        public static double GetAngleBetweenVectors(Vector3 vectorA, Vector3 vectorB)
        {
            vectorA.Normalize();
            vectorB.Normalize();

            // Atan2 of the cross length and the dot gives an angle in [0, π] that stays accurate
            // near 0 and π, unlike acos of the dot. Example: perpendicular unit vectors give
            // atan2(1, 0) = π/2.
            return Math.Atan2(Vector3.Cross(vectorA, vectorB).Length(), Vector3.Dot(vectorA, vectorB));
        }

        public static Quaternion GetRotationBetweenVectors(Vector3 source, Vector3 destination)
        {
            Vector3 axis;
            Vector3.Cross(ref source, ref destination, out axis); // Axis of rotation between the two vectors

            // A zero cross product means the vectors are either parallel or opposite, and the sign
            // of the dot tells the two apart.
            if (Math.Abs(axis.LengthSquared() - 0.0f) < float.Epsilon)
            {
                // The two vectors are parallel: no rotation is needed, or half a turn where they point apart
                if (Vector3.Dot(source, destination) >= 0)
                    return Quaternion.Identity;
                // Crossing with the unit axis along which source has the smaller component keeps
                // the result away from zero. Any axis perpendicular to source works for a half
                // turn.
                axis = Vector3.Cross(source, Math.Abs(source.X) < Math.Abs(source.Y) ? Vector3.UnitX : Vector3.UnitY);
                axis.Normalize();
                return Quaternion.CreateFromAxisAngle(axis, MathHelper.Pi);
            }
            else
            {
                source.Normalize(); // Normalize for more precise rotation
                destination.Normalize();

                double angle = Math.Atan2(axis.Length(), Vector3.Dot(source, destination)); // Angle between the vectors

                // CreateFromAxisAngle expects a unit axis, so the raw cross product is normalized
                // only after its length has been used.
                axis.Normalize();

                //Convert the arguments to a quaternion
                return Quaternion.CreateFromAxisAngle(axis, (float)angle);
            }
        }

        public static double GetAngleFromQuaternion(ref Quaternion quaternion)
        {
            // W holds cos(angle/2), so the result is in [0, 2π]. The clamp stops float drift past
            // ±1 from making Acos return NaN. Example: W = 0.7071 gives π/2.
            return 2 * Math.Acos(MathHelper.Clamp(quaternion.W, -1, 1));
        }

        public static double GetAngleFromQuaternionUnderPi(ref Quaternion quaternion)
        {
            // Using |W| limits the magnitude to [0, π], and the sign of W is then applied.
            // Example: W = -0.7071 gives -π/2. When W is exactly 0, Math.Sign yields 0, so the
            // result is 0.
            return Math.Sign(quaternion.W) * 2 * Math.Acos(MathHelper.Clamp(Math.Abs(quaternion.W), 0, 1));
        }

        public static Vector3 GetQuaternionAxis(ref Quaternion quaternion)
        {
            // An identity quaternion has a zero xyz part, which is why the X fallback exists.
            Vector3 axis = new Vector3(quaternion.X, quaternion.Y, quaternion.Z);

            // If the Length of the vector is 0 we won't be able to Normalize it.
            // Default axis will be the X axis.
            if (Math.Abs(axis.LengthSquared() - 0.0f) < float.Epsilon)
                axis.X = 1;
            // Normalize to get our axis.
            axis.Normalize();

            return axis;
        }

        public static Quaternion GetQuaternionFromVector3(Vector3 vector)
        {
            // Y is passed as yaw, X as pitch and Z as roll, so each component is a rotation in
            // radians about its own axis.
            return Quaternion.CreateFromYawPitchRoll(vector.Y, vector.X, vector.Z);
        }

        public static void RotatePosition(float angle, ref Vector2 origin, ref Vector2 position, out Vector2 outPosition)
        {
            // The offset must be taken before rotating and origin added back afterwards. Otherwise
            // the point would turn around the world origin.
            Vector2 posDiff = position - origin;
            Quaternion deltaRotation = Quaternion.CreateFromAxisAngle(Vector3.UnitZ, angle);
            Vector2.Transform(ref posDiff, ref deltaRotation, out posDiff);

            posDiff = posDiff + origin;

            outPosition = posDiff;
        }

        public static void RotatePosition(ref Quaternion rotation, ref Vector2 origin, ref Vector2 position, out  Vector2 outPosition)
        {
            Vector2 position2 = new Vector2();
            position2 = position - origin;
            Vector2.Transform(ref position2, ref rotation, out position2);
            position2 += origin;

            outPosition = position2;
        }

        /// <summary>
        /// Gets a random float.
        /// </summary>
        /// <returns>Random float.</returns>
        public static float GetRandFloat()
        {
            return (float)MyMathHelper.Random.NextDouble();
        }

        /// <summary>
        /// Gets a random float.
        /// </summary>
        /// <param name="upperLimit">Maximum value of random float (exclusive).</param>
        /// <returns>Random float.</returns>
        public static float GetRandFloat(float upperLimit)
        {
            return upperLimit * (float)MyMathHelper.Random.NextDouble();
        }

        /// <summary>
        /// Gets a random float.
        /// </summary>
        /// <param name="lowerLimit">Minimum value of random float (inclusive).</param>
        /// <param name="upperLimit">Maximum value of random float (exclusive).</param>
        /// <returns>Random float.</returns>
        public static float GetRandFloat(float lowerLimit, float upperLimit)
        {
            return lowerLimit + (upperLimit - lowerLimit) * (float)MyMathHelper.Random.NextDouble();
        }

        /// <summary>
        /// Gets a random int (0 or 1)
        /// </summary>
        /// <returns>Random int</returns>
        public static int GetRandInt()
        {
            return MyMathHelper.Random.Next(2);
        }

        /// <summary>
        /// Gets a random boolean.
        /// </summary>
        public static bool GetRandBool()
        {
            return MyMathHelper.Random.Next(2) == 0;
        }

        /// <summary>
        /// Gets a random int.
        /// </summary>
        /// <param name="upperLimit">Maximum value of random integer (exclusive).</param>
        /// <returns>Random integer</returns>
        public static int GetRandFloat(int upperLimit)
        {
            return MyMathHelper.Random.Next(upperLimit);
        }

        /// <summary>
        /// Gets a random int.
        /// </summary>
        /// <param name="lowerLimit">Minimum value of random integer (inclusive).</param>
        /// <param name="upperLimit">Maximum value of random integer (exclusive).</param>
        /// <returns>Random integer</returns>
        public static int GetRandFloat(int lowerLimit, int upperLimit)
        {
            // Random.Next throws if lowerLimit > upperLimit, and returns lowerLimit when the two
            // are equal.
            return MyMathHelper.Random.Next(lowerLimit, upperLimit);
        }

        /// <summary>
        /// Gets a normalised random vector2.
        /// </summary>
        /// <returns>Normalised random vector2</returns>
        public static Vector2 GetRandVector2()
        {
            Vector2 vector = Vector2.One;
            // Subtracting 0.5 centres each component in [-0.5, 0.5), so every quadrant can be
            // produced.
            vector.X = MyMathHelper.GetRandFloat() - 0.5f;
            vector.Y = MyMathHelper.GetRandFloat() - 0.5f;
            vector.Normalize();
            return vector;
        }

        public static Vector2 GetRandPositiveVector2()
        {
            Vector2 vector = Vector2.One;
            // Each component is in [0, 1), and the vector is not normalized.
            vector.X = MyMathHelper.GetRandFloat();
            vector.Y = MyMathHelper.GetRandFloat();
            return vector;
        }

        /// <summary>
        /// Gets a normalised random vector3.
        /// </summary>
        /// <returns>Normalised random vector3</returns>
        public static Vector3 GetRandVector3()
        {
            Vector3 vector = Vector3.One;
            vector.X = MyMathHelper.GetRandFloat() - 0.5f;
            vector.Y = MyMathHelper.GetRandFloat() - 0.5f;
            vector.Z = MyMathHelper.GetRandFloat() - 0.5f;
            vector.Normalize();
            return vector;
        }
    }
}
