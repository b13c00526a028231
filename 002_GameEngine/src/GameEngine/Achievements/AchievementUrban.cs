/*
 * Done only when solved IDs from theme Urban, counted by MediaProvider, exactly match the
 * library's number of Urban items.
 */
namespace GameEngine.Achievements
{
    public class AchievementUrban : MyAchievement
    {
        public AchievementUrban() : base("Urban solved", "Solved all puzzles from theme Urban")
        {

        }

        public override bool CheckDone(PlayerScore score)
        {
            return (MediaProvider.SizeOfMediaIDListByTheme(score.SolvedMediaIDList, MediaTheme.Urban)
                == MediaProvider.SizeOfMediaLibraryByTheme(MediaTheme.Urban));
        }
    }
}
