/*
 * Done once the solved-ID count reaches three quarters of the library size: with 10 puzzles the
 * threshold is 7.5, so 8 are needed.
 */
namespace GameEngine.Achievements
{
    public class Achievement75 : MyAchievement
    {
        public Achievement75() : base("75% complete", "Solved 75% of the puzzles")
        {

        }

        public override bool CheckDone(PlayerScore score)
        {
            return score.SolvedMediaIDList.Count >= MediaProvider.SizeOfMediaLibrary * 0.75f;
        }
    }
}
