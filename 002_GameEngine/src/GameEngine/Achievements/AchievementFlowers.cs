/*
 * Done only when the number of solved IDs from theme Flowers exactly equals the number of library
 * items carrying that theme.
 */
namespace GameEngine.Achievements
{
    public class AchievementFlowers : MyAchievement
    {
        public AchievementFlowers() : base("Flowers solved", "Solved all puzzles from theme Flowers")
        {

        }

        public override bool CheckDone(PlayerScore score)
        {
            return (MediaProvider.SizeOfMediaIDListByTheme(score.SolvedMediaIDList, MediaTheme.Flowers)
                == MediaProvider.SizeOfMediaLibraryByTheme(MediaTheme.Flowers));
        }
    }
}
