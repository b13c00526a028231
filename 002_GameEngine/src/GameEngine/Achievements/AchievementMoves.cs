/*
 * Done once moves performed strictly exceed 10000; exactly 10000 moves does not yet qualify.
 */
namespace GameEngine.Achievements
{
    public class AchievementMoves : MyAchievement
    {
        public AchievementMoves()
            : base("You've got the moves", "Performed more than 10.000 moves")
        {

        }

        public override bool CheckDone(PlayerScore score)
        {
            return score.MovesPerformed > 10000;
        }
    }
}
