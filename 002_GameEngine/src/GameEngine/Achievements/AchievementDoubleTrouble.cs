/*
 * Looks only at the most recent puzzle: done when it was a Double puzzle on Hard and was solved,
 * whatever earlier puzzles were.
 */
using System;

namespace GameEngine.Achievements
{
    public class AchievementDoubleTrouble : MyAchievement
    {
        public AchievementDoubleTrouble()
            : base("Double trouble", "Solved at least one Double-Sided puzzle in Hard")
        {

        }

        public override bool CheckDone(PlayerScore score)
        {
            return score.LastPuzzleType == PuzzleType.Double &&
                score.LastPuzzleDificulty == Dificulty.Hard &&
                score.LastPuzzleSolved;
        }
    }
}
