/*
 * Groups players into a team and keeps each player at most once. Adding a player who is already
 * present, or removing one who is absent, throws instead of being ignored.
 */
using System;
using System.Collections.Generic;

namespace GameEngine
{
    /// <summary>
    /// A group of players playing together.
    /// </summary>
    public class Team
    {
        public int Id;

        /// <summary>
        /// Membership uses List.Contains, so duplicates are judged by PlayerInformation's equality.
        /// </summary>
        public List<PlayerInformation> playerList;

        public int PlayerCount
        {
            get
            {
                // Reads the list directly, so it is 0 right after construction or Clear.
                return playerList.Count;
            }
        }

        public int Score
        {
            get
            {
                return getScore();
            }
            set
            {
                setScore(value);
            }
        }

        public Team()
        {
            playerList = new List<PlayerInformation>();
        }

        public void AddPlayer(PlayerInformation player)
        {
            // For example, adding the same player twice leaves one entry and throws on the second
            // call.
            if (!playerList.Contains(player))
                playerList.Add(player);
            else
                throw new Exception("Team: Player already in team");
        }

        public void RemovePlayer(PlayerInformation player)
        {
            // Removes only the first matching entry; AddPlayer ensures there is never a second
            // one.
            if (playerList.Contains(player))
                playerList.Remove(player);
            else
                throw new Exception("Team: Player not in team");
        }

        public void Clear()
        {
            playerList.Clear();
        }

        public bool Contains(PlayerInformation player)
        {
            return playerList.Contains(player);
        }

        private int getScore()
        {
            int score = 0;
            return score;
        }

        private void setScore(int value)
        {
            int scorePerPlayer = 0;
            if (PlayerCount > 0)
                scorePerPlayer = value / PlayerCount;
        }
    }
}
