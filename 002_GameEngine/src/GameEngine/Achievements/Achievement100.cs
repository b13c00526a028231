/*
 * Marks the achievement done once the count of solved media IDs reaches at least the full media
 * library size.
 */
namespace GameEngine.Achievements
{
    public class Achievement100 : MyAchievement
    {
        public Achievement100() : base("100% complete", "Solved all the puzzles")
        {

        }

        public override bool CheckDone(PlayerScore score)
        {
            return score.SolvedMediaIDList.Count >= MediaProvider.SizeOfMediaLibrary;
        }
    }
}
