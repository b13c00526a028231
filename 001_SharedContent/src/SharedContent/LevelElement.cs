/*
 * One placed level object: a class name, a name and a 3D position.
 */
using Microsoft.Xna.Framework;

namespace SharedContent
{
    public class LevelElement
    {
        public string   m_ClasseName;
        public string   m_Name;
        public Vector3  m_Position;
    }
}
