/*
 * Checks PlayerScore.Merge alone: each counter keeps the larger value and the solved lists are
 * joined.
 */
using System.Collections.Generic;
using GameEngine;
using Xunit;

namespace GameEngine.Tests
{
	/// <summary>The load-and-merge rules of a player's score (job: saves).</summary>
	public class ScoreRulesTests
	{
		[Fact]
		public void MergeKeepsTheHighestCountersAndTheUnionOfSolvedPictures()
		{
			PlayerScore current = new PlayerScore { PuzzlesPlayed = 5, HintsUsed = 1, SolvedMediaIDList = new List<uint> { 3, 7 } };
			PlayerScore loaded = new PlayerScore { PuzzlesPlayed = 2, HintsUsed = 4, SolvedMediaIDList = new List<uint> { 7, 9 } };

			current.Merge(loaded);

			Assert.Equal(5, current.PuzzlesPlayed);
			Assert.Equal(4, current.HintsUsed);
			// Assert.Equal compares in order: the current items stay first and new loaded ones are
			// appended, so {3, 7} and {7, 9} give {3, 7, 9}.
			Assert.Equal(new List<uint> { 3, 7, 9 }, current.SolvedMediaIDList);
		}
	}
}
