/*
 * Builds the lines of a statistics display. Each subclass pairs a texture name with a text made
 * from player.ScoreInformation. The static constructor fills StatsList once, before StatsInfo is
 * first used, with one instance of each of the six kinds in a fixed order.
 */
using System;
using System.Collections.Generic;

namespace GameEngine
{
    public abstract class StatsInfo
    {
        /// <summary>
        /// Public and mutable; its contents after the static constructor are six entries, one per
        /// subclass below.
        /// </summary>
        public static List<StatsInfo> StatsList;

        /// <summary>
        /// Implementations return a texture name equal to the class name.
        /// </summary>
        public abstract string GetImageName();  // Gets the name of the texture that represents the main subject
        public abstract string GetDescription( PlayerInformation player );  // Gets player specific information

        static StatsInfo()
        {
            StatsList = new List<StatsInfo>();

            StatsList.Add( new StatsGameProgress( ) );
            StatsList.Add( new StatsPuzzlesSolved() );
            StatsList.Add( new StatsDifficulty() );
            StatsList.Add( new StatsHints() );
            StatsList.Add( new StatsMoves() );
            StatsList.Add( new StatsTime() );
        }

    }

    public class StatsGameProgress : StatsInfo
    {
        public override string GetImageName()
        {
            return "StatsGameProgress";
        }

        /// <summary>
        /// Divides solved puzzles by the library size as floats and formats the result with "P1", a
        /// percentage with one decimal. For example, 37 solved of 200 gives 0.185, about 18.5
        /// percent. A library size of 0 gives infinity, or NaN when nothing is solved, rather than
        /// an exception.
        /// </summary>
        public override string GetDescription( PlayerInformation player )
        {
            float mediaLibrarySize = (float)MediaProvider.SizeOfMediaLibrary;
            float playerSolvedPuzzles = (float)player.ScoreInformation.SolvedMediaIDList.Count;

            return "Game Progress: " + ( playerSolvedPuzzles / mediaLibrarySize ).ToString( "P1" );
        }
    }

    public class StatsPuzzlesSolved : StatsInfo
    {
        public override string GetImageName()
        {
            return "StatsPuzzlesSolved";
        }

        public override string GetDescription( PlayerInformation player )
        {
            return "Total puzzles solved: " + player.ScoreInformation.PuzzlesSolved;
        }
    }

    public class StatsDifficulty : StatsInfo
    {
        public override string GetImageName()
        {
            return "StatsDifficulty";
        }

        /// <summary>
        /// Joins the three difficulty counts on one line, separated by three spaces.
        /// </summary>
        public override string GetDescription( PlayerInformation player )
        {
            return "Easy: " + player.ScoreInformation.EasySolved +
                "   Normal: " + player.ScoreInformation.NormalSolved + 
                 "   Hard: " + player.ScoreInformation.HardSolved;
        }
    }

    public class StatsHints : StatsInfo
    {
        public override string GetImageName()
        {
            return "StatsHints";
        }

        public override string GetDescription( PlayerInformation player )
        {
            return "Used " + player.ScoreInformation.HintsUsed + " hints";
        }
    }

    public class StatsMoves : StatsInfo
    {
        public override string GetImageName()
        {
            return "StatsMoves";
        }

        public override string GetDescription( PlayerInformation player )
        {
            return "Performed " + player.ScoreInformation.MovesPerformed + " moves";
        }
    }

    public class StatsTime : StatsInfo
    {
        public override string GetImageName()
        {
            return "StatsTime";
        }

        /// <summary>
        /// "F0" rounds the minutes to a whole number, so 12.6 minutes shows as 13.
        /// </summary>
        public override string GetDescription( PlayerInformation player )
        {
            return "Solving puzzles for " + player.ScoreInformation.TimePlayedInMinutes.ToString( "F0" ) + " minutes";
        }
    }
}
