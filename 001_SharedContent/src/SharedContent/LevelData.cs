/*
 * Holds one level as a list of placed elements, loaded from compiled content.
 */
using System.Collections.Generic;

namespace SharedContent
{
    public class LevelData
    {
        public List<LevelElement> m_LevelElementList = new List<LevelElement>();
    }
}
