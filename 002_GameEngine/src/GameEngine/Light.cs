/*
 * Holds one static light position and aim point; with the defaults, the forward vector is their
 * unnormalized difference (-30,-40,0), of length 50.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xen;
using Xen.Graphics;

namespace GameEngine
{
    internal class Light
    {
        public static Vector3 LightPosition = new Vector3(30f, 40f, 30f);
        public static Vector3 LightPointTo = new Vector3(0f, 0f, 30f);
        public static Vector3 GetLightForward()
        {           
            return LightPointTo - LightPosition;
        }

    }
}
