/*
 * Done when recorded play time reaches 600 minutes, ten hours; the test is inclusive, so exactly
 * 600 counts.
 */
namespace GameEngine.Achievements
{
    public class AchievementTime : MyAchievement
    {
        public AchievementTime()
            : base("Time doesn't stop", "Spent more than 10 hours playing this game")
        {

        }

        public override bool CheckDone(PlayerScore score)
        {
            return score.TimePlayedInMinutes >= 600;
        }
    }
}
