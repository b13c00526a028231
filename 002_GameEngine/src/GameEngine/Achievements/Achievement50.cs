/*
 * Done once the solved-ID count reaches half the library size: with 41 puzzles the threshold is
 * 20.5, so 21 are needed.
 */
namespace GameEngine.Achievements
{
    public class Achievement50 : MyAchievement
    {
        public Achievement50() : base("50% complete", "Solved half the puzzles")
        {

        }

        public override bool CheckDone(PlayerScore score)
        {
            return score.SolvedMediaIDList.Count >= MediaProvider.SizeOfMediaLibrary * 0.5f;
        }
    }
}
