/*
 * Compares, by exact equality, solved media IDs in theme Landscapes against the library's count
 * for Landscapes; both counts come from MediaProvider.
 */
namespace GameEngine.Achievements
{
    public class AchievementLandscapes : MyAchievement
    {
        public AchievementLandscapes() : base("Landscapes solved", "Solved all puzzles from theme Landscapes")
        {
        }

        public override bool CheckDone(PlayerScore score)
        {
            return (MediaProvider.SizeOfMediaIDListByTheme(score.SolvedMediaIDList, MediaTheme.Landscapes) 
                == MediaProvider.SizeOfMediaLibraryByTheme(MediaTheme.Landscapes));
        }
    }
}
