/*
 * Stores a gamer tag and a list of named, untyped stat values, looked up by a linear search on the
 * exact name.
 */
using System.Collections.Generic;
namespace GameEngine
{
    public class PlayerStats
    {
        public string GamerTag;
        /// <summary>
        /// Marks the list for XNA content serialization.
        /// </summary>
        [Microsoft.Xna.Framework.Content.ContentSerializer()]
        public List<StatsNode> StatsList;
        public PlayerStats()
        {
            GamerTag = "";
            StatsList = new List<StatsNode>();
        }

        public PlayerStats(string GamerTag_)
        {
            GamerTag = GamerTag_;
            StatsList = new List<StatsNode>();
        }

        /// <summary>
        /// Returns the value of the first matching node, or null. A missing name and a stored null
        /// therefore look the same.
        /// </summary>
        public object getStats(string statsName)
        {
            object Value = null;
            foreach (StatsNode s in StatsList)
            {
                if (s.Name == statsName)
                {
                    Value = s.Value;
                    break;
                }
            }
            return Value;
        }

        /// <summary>
        /// Updates the first matching node in place or appends a new one. Names stay unique only if
        /// the public list is filled solely through this method.
        /// </summary>
        public void setStats(string statsName, object value)
        {
            bool isFound = false;
            foreach (StatsNode s in StatsList)
            {
                if (s.Name == statsName)
                {
                    isFound = true;
                    s.Value = value;
                    break;
                }
            }
            if (!isFound)
            {
                StatsList.Add(new StatsNode(statsName, value));
            }
        }

        public void clearStats()
        {
            StatsList.Clear();
        }
    }

    public class StatsNode
    {
        public string Name;
        public object Value;
       
        public StatsNode()
        {
            Name = "";
            Value = null;
        }
        public StatsNode(string Name_, object Value_)
        {
            Name = Name_;
            Value = Value_;
        }
    }



}
