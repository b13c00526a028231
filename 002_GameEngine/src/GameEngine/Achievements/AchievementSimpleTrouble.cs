/*
 * Looks only at the most recent puzzle: done when it was a Simple puzzle played on Hard and it was
 * solved.
 */
namespace GameEngine.Achievements
{
    public class AchievementSimpleTrouble : MyAchievement
    {
        public AchievementSimpleTrouble()
            : base("Simple solution", "Solved at least one Simple puzzle in Hard")
        {

        }

        public override bool CheckDone(PlayerScore score)
        {
            return score.LastPuzzleType == PuzzleType.Simple &&
                score.LastPuzzleDificulty == Dificulty.Hard &&
                score.LastPuzzleSolved;
        }
    }
}
