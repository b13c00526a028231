/*
 * Counts the solved media IDs belonging to theme Abstract and is done only when that count exactly
 * equals the number of library items in that theme.
 */
namespace GameEngine.Achievements
{
    public class AchievementAbstract : MyAchievement
    {
        public AchievementAbstract() : base("Abstract solved", "Solved all puzzles from theme Abstract")
        {

        }

        public override bool CheckDone(PlayerScore score)
        {
            return (MediaProvider.SizeOfMediaIDListByTheme(score.SolvedMediaIDList, MediaTheme.Abstract)
                == MediaProvider.SizeOfMediaLibraryByTheme(MediaTheme.Abstract));
        }
    }
}
