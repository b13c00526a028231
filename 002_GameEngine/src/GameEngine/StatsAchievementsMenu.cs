/*
 * Rebuilds a statistics screen each time it is entered. It turns the player's score record into
 * text entries: play time, move counts and rate, hints, puzzle counts by difficulty, progress per
 * media theme and overall, then one entry per achievement. Nothing is cached between visits,
 * because the list is cleared and filled again from the current score data. The selection is reset
 * to the top entry once the list is filled.
 */
using Microsoft.Xna.Framework;
using GameEngine.Achievements;
using Xen.Graphics;

namespace GameEngine
{
    public class StatsAchievementsMenu : MenuScreen
    {
        public StatsAchievementsMenu() :
            base("Statistics")
        {
        }


        /// <summary>
        /// Music starts and base.Entering runs before the list is rebuilt.
        /// </summary>
        public override void Entering(PlayerInformation playerInformation)
        {
            Core.MusicEngine.PlayMusic("StatsAchievementsMenu");
            base.Entering(playerInformation);
#region Stats
            //Stats
            EntryList.Clear();
            PlayerScore score = playerInformation.ScoreInformation;
            string stringTimePlayed = "";
            string spacing = Core.MenuGraphics.spacing;
            // The casts truncate. Example: 125.5 minutes gives hours 2, minute 5, seconds 30 and
            // shows "2h 5m"; 0.5 minutes gives 0, 0, 30 and shows "30s". Seconds are shown only
            // when there are no whole hours.
            long hours = (long)((score.TimePlayedInMinutes)/60);
            long minute = (long)(score.TimePlayedInMinutes - (hours * 60));
            long seconds = (long)((score.TimePlayedInMinutes - (hours * 60) - minute) * 60);
            if (hours > 0)
            {
                stringTimePlayed += hours + "h ";
                stringTimePlayed += minute + "m";
            }
            else if (minute > 0)
            {
                stringTimePlayed += minute + "m ";
                stringTimePlayed += " " + seconds + "s";
            }
            else
            {
                stringTimePlayed += seconds + "s";
            }

            EntryList.Add(new EntryInfoStats(Vector2.Zero, "Time played:" + spacing + stringTimePlayed));
            EntryList.Add(new EntryInfoStats(Vector2.Zero, "Moves performed:" + spacing + score.MovesPerformed));

            string moveSpeed = "not available";
            // Zero play time shows "not available" instead of a division result.
            if (score.TimePlayedInMinutes != 0)
            {
                double moveSpeedResult = score.MovesPerformed / (score.TimePlayedInMinutes * 60);
                // Small rates get three decimals and larger ones get one. Example: 20 moves in 2
                // minutes is 0.1667, shown as "0.167"; 90 moves in 2 minutes is 0.75, shown as
                // "0.8".
                moveSpeed = moveSpeedResult.ToString(moveSpeedResult < 0.5 ? "F3" : "F1");
            }
            
            EntryList.Add(new EntryInfoStats(Vector2.Zero, "Moves per second:" + spacing + moveSpeed));
            EntryList.Add(new EntryInfoStats(Vector2.Zero, "Hints used:" + spacing + score.HintsUsed));
            EntryList.Add(new EntryInfoStats(Vector2.Zero, "Puzzles played:" + spacing + score.PuzzlesPlayed));
            EntryList.Add(new EntryInfoStats(Vector2.Zero, "Puzzles solved:" + spacing + score.PuzzlesSolved));
            EntryList.Add(new EntryInfoStats(Vector2.Zero, "Easy Puzzles solved:" + spacing + score.EasySolved));
            EntryList.Add(new EntryInfoStats(Vector2.Zero, "Normal Puzzles solved:" + spacing + score.NormalSolved));
            EntryList.Add(new EntryInfoStats(Vector2.Zero, "Hard Puzzles solved:" + spacing + score.HardSolved));

            // Both counts are floats, so the ratio is not cut to zero by integer division.
            // Example: 3 solved out of 40 formats with "P1" as 7.5 %. The four theme blocks that
            // follow use the same pattern.
            float maxTheme1 = MediaProvider.SizeOfMediaLibraryByTheme(MediaTheme.Landscapes);
            float solvedTheme1 = MediaProvider.SizeOfMediaIDListByTheme(score.SolvedMediaIDList, MediaTheme.Landscapes);
            EntryList.Add(new EntryInfoStats(Vector2.Zero, "Theme Landscapes progress:" + spacing + (solvedTheme1 / maxTheme1).ToString("P1")));

            float maxTheme2 = MediaProvider.SizeOfMediaLibraryByTheme(MediaTheme.Nature);
            float solvedTheme2 = MediaProvider.SizeOfMediaIDListByTheme(score.SolvedMediaIDList, MediaTheme.Nature);
            EntryList.Add(new EntryInfoStats(Vector2.Zero, "Theme Nature progress:" + spacing + (solvedTheme2 / maxTheme2).ToString("P1")));

            float maxTheme3 = MediaProvider.SizeOfMediaLibraryByTheme(MediaTheme.Flowers);
            float solvedTheme3 = MediaProvider.SizeOfMediaIDListByTheme(score.SolvedMediaIDList, MediaTheme.Flowers);
            EntryList.Add(new EntryInfoStats(Vector2.Zero, "Theme Flowers progress:" + spacing + (solvedTheme3 / maxTheme3).ToString("P1")));

            float maxTheme4 = MediaProvider.SizeOfMediaLibraryByTheme(MediaTheme.Urban);
            float solvedTheme4 = MediaProvider.SizeOfMediaIDListByTheme(score.SolvedMediaIDList, MediaTheme.Urban);
            EntryList.Add(new EntryInfoStats(Vector2.Zero, "Theme Urban progress:" + spacing + (solvedTheme4 / maxTheme4).ToString("P1")));

            float maxTheme5 = MediaProvider.SizeOfMediaLibraryByTheme(MediaTheme.Abstract);
            float solvedTheme5 = MediaProvider.SizeOfMediaIDListByTheme(score.SolvedMediaIDList, MediaTheme.Abstract);
            EntryList.Add(new EntryInfoStats(Vector2.Zero, "Theme Abstract progress:" + spacing + (solvedTheme5 / maxTheme5).ToString("P1")));

            // Overall progress counts every solved media ID against the size of the whole library.
            float max = MediaProvider.SizeOfMediaLibrary;
            float solved = score.SolvedMediaIDList.Count;
            EntryList.Add(new EntryInfoStats(Vector2.Zero, "Game progress:" + spacing + (solved / max).ToString("P1")));

#endregion

            //Achievments menu
            foreach(MyAchievement a in activePlayer.Achievements.Achievements)
            {
                EntryList.Add(new EntryAchievement(a,Vector2.Zero));
            }
            
            // Resets the cursor to the top of the rebuilt list.
            SelectedEntryIndex = 0;
        }
    }

    /// <summary>
    /// A display-only entry whose whole text is the label passed in.
    /// </summary>
    class EntryInfoStats : MenuEntry
    {
        public EntryInfoStats(Vector2 position, string info)
            : base(AllMenus.StatsAchievementsMenu, info, position)
        {             
        }
    }

    /// <summary>
    /// The text is fixed when the entry is built: the title, then the description if the
    /// achievement is done, else "Not Completed". Because the menu rebuilds its entries on each
    /// Entering, a change shows on the next visit.
    /// </summary>
    public class EntryAchievement : MenuEntry
    {
        MyAchievement _achievement;  
        
        public EntryAchievement(MyAchievement achievement, Vector2 position) : 
            base(AllMenus.StatsAchievementsMenu, achievement.Title+":"+ Core.MenuGraphics.spacing + (achievement.IsDone ? achievement.Description : "Not Completed"), position)
        {
            _achievement = achievement;
        }
    }
}
