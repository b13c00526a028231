/*
 * Done only when the count of solved IDs in theme Nature exactly equals the number of library
 * items in theme Nature.
 */
namespace GameEngine.Achievements
{
    public class AchievementNature : MyAchievement
    {
        public AchievementNature() : base("Nature solved", "Solved all puzzles from theme Nature")
        {

        }

        public override bool CheckDone(PlayerScore score)
        {
            return (MediaProvider.SizeOfMediaIDListByTheme(score.SolvedMediaIDList, MediaTheme.Nature)
                == MediaProvider.SizeOfMediaLibraryByTheme(MediaTheme.Nature));
        }
    }
}
