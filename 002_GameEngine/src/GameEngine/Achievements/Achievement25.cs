/*
 * Done once the solved-ID count reaches a quarter of the library size: with 40 puzzles, 10 solves
 * suffice.
 */
namespace GameEngine.Achievements
{
    public class Achievement25 : MyAchievement
    {
        public Achievement25() : base("25% complete", "Solved 25% of the puzzles")
        {

        }

        public override bool CheckDone(PlayerScore score)
        {
            return score.SolvedMediaIDList.Count >= MediaProvider.SizeOfMediaLibrary * 0.25f;
        }
    }
}
