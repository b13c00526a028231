/*
 * Statistics screen that rebuilds its entries from the player's PlayerScore each time it is
 * entered, so the figures are current whenever it opens. It starts the statistics music, formats
 * play time and moves per second, and adds counters for hints and puzzles. It then reports
 * per-theme and overall progress as the share of media solved. The list is rebuilt before
 * base.Entering runs, and the selection goes back to the first entry.
 */
using Microsoft.Xna.Framework;
using Xen;

namespace GameEngine
{
    //-------------------------------------------------------------------------
    public class StatisticsMenu : MenuScreen
    {
        //-------------------------------------------------------------------------
        public StatisticsMenu()
            : base("Statistics")
        {

        }

        public override void Entering(PlayerInformation playerInformation)
        {
            Core.MusicEngine.PlayMusic("StatisticsMenu");

            // Statistics List

            PlayerScore info = playerInformation.ScoreInformation;

            // EntryList
            EntryList.Clear();

            //----------------------------

            string time = "";
            // Splits fractional minutes into whole hours, minutes and seconds by truncating casts;
            // 125.5 minutes gives 2 h, 5 m and 30 s.
            long hours = (long)((info.TimePlayedInMinutes) / 60);
            long minutes = (long)(info.TimePlayedInMinutes - (hours * 60));
            long seconds = (long)((info.TimePlayedInMinutes - (hours * 60) - minutes) * 60);

            // Only the two largest units are shown: 125.5 minutes reads "2h 5m", and under a
            // minute only seconds appear, so 0.5 minutes reads "30s".
            if (hours > 0)
            {
                time += hours + "h ";
                time += minutes + "m";
            }
            else if (minutes > 0)
            {
                time += minutes + "m ";
                time += " " + seconds + "s";
            }
            else
            {
                time += seconds + "s";
            }

            EntryList.Add(new EntryInfoStatistics(Vector2.Zero, "Time played: " + time));

            //----------------------------

            EntryList.Add(new EntryInfoStatistics(Vector2.Zero, "Moves performed: " + info.MovesPerformed));

            //----------------------------

            string movesPerSecond = "not available";
            // Zero play time leaves "not available" instead of dividing by zero.
            if (info.TimePlayedInMinutes != 0)
            {
                // Moves are divided by play time converted to seconds.
                double tempDoubleValue = info.MovesPerformed / (info.TimePlayedInMinutes * 60);

                // Small rates keep three decimals so they do not round to 0.0: 0.125 shows as
                // 0.125, while 2.34 shows as 2.3.
                if (tempDoubleValue < 0.5)
                {
                    movesPerSecond = tempDoubleValue.ToString("F3");
                }
                else
                {
                    movesPerSecond = tempDoubleValue.ToString("F1");
                }
            }
            EntryList.Add(new EntryInfoStatistics(Vector2.Zero, "Moves per second: " + movesPerSecond));

            //----------------------------

            EntryList.Add(new EntryInfoStatistics(Vector2.Zero, "Hints used: " + info.HintsUsed));

            //----------------------------

            EntryList.Add(new EntryInfoStatistics(Vector2.Zero, "Puzzles played: " + info.PuzzlesPlayed));

            //----------------------------

            EntryList.Add(new EntryInfoStatistics(Vector2.Zero, "Puzzles solved: " + info.PuzzlesSolved));

            //----------------------------

            EntryList.Add(new EntryInfoStatistics(Vector2.Zero, "Easy Puzzles solved: " + info.EasySolved));

            //----------------------------

            EntryList.Add(new EntryInfoStatistics(Vector2.Zero, "Normal Puzzles solved: " + info.NormalSolved));

            //----------------------------

            EntryList.Add(new EntryInfoStatistics(Vector2.Zero, "Hard Puzzles solved: " + info.HardSolved));

            //----------------------------

            float totalMediaCount = 0;
            // Both counts are floats, so the ratios below use floating division even when the
            // provider returns whole numbers; 3 solved of 40 gives 0.075, which "P1" shows as 7.5
            // percent.
            float mediaIdListCount = 0;

            //----------------------------
            // THEME LANDSCAPES - STATISTICS
            //----------------------------

            totalMediaCount = MediaProvider.SizeOfMediaLibraryByTheme(MediaTheme.Landscapes);
            // Counts how many of the solved ids belong to this theme, to compare against the
            // theme's library size.
            mediaIdListCount = MediaProvider.SizeOfMediaIDListByTheme(info.SolvedMediaIDList, MediaTheme.Landscapes);
            EntryList.Add(new EntryInfoStatistics(Vector2.Zero, "Theme Landscapes progress: " + (mediaIdListCount / totalMediaCount).ToString("P1")));

            //----------------------------
            // THEME NATURE - STATISTICS
            //----------------------------

            totalMediaCount = MediaProvider.SizeOfMediaLibraryByTheme(MediaTheme.Nature);
            mediaIdListCount = MediaProvider.SizeOfMediaIDListByTheme(info.SolvedMediaIDList, MediaTheme.Nature);
            EntryList.Add(new EntryInfoStatistics(Vector2.Zero, "Theme Nature progress: " + (mediaIdListCount / totalMediaCount).ToString("P1")));

            //----------------------------
            // THEME URBAIN - STATISTICS
            //----------------------------

            totalMediaCount = MediaProvider.SizeOfMediaLibraryByTheme(MediaTheme.Urban);
            mediaIdListCount = MediaProvider.SizeOfMediaIDListByTheme(info.SolvedMediaIDList, MediaTheme.Urban);
            EntryList.Add(new EntryInfoStatistics(Vector2.Zero, "Theme Urban progress: " + (mediaIdListCount / totalMediaCount).ToString("P1")));

            //----------------------------
            // THEME FLOWERS - STATISTICS
            //----------------------------

            totalMediaCount = MediaProvider.SizeOfMediaLibraryByTheme(MediaTheme.Flowers);
            mediaIdListCount = MediaProvider.SizeOfMediaIDListByTheme(info.SolvedMediaIDList, MediaTheme.Flowers);
            EntryList.Add(new EntryInfoStatistics(Vector2.Zero, "Theme Flowers progress: " + (mediaIdListCount / totalMediaCount).ToString("P1")));

            //----------------------------
            // THEME ABSTRACT - STATISTICS
            //----------------------------

            totalMediaCount = MediaProvider.SizeOfMediaLibraryByTheme(MediaTheme.Abstract);
            mediaIdListCount = MediaProvider.SizeOfMediaIDListByTheme(info.SolvedMediaIDList, MediaTheme.Abstract);
            EntryList.Add(new EntryInfoStatistics(Vector2.Zero, "Theme Abstract progress: " + (mediaIdListCount / totalMediaCount).ToString("P1")));

            //---------------------------- 
            // GAME SOLVED - STATISTICS    
            //----------------------------

            totalMediaCount = MediaProvider.SizeOfMediaLibrary;
            // Overall progress uses the size of the whole library and the count of every solved
            // id.
            mediaIdListCount = info.SolvedMediaIDList.Count;
            EntryList.Add(new EntryInfoStatistics(Vector2.Zero, "Game progress: " + (mediaIdListCount / totalMediaCount).ToString("P1")));


            // Selection goes back to the first entry because the list was just rebuilt.
            SelectedEntryIndex = 0;

            //-----------------------------------------------

            base.Entering(playerInformation);
        }
    }


    //--------------------------------------------------------------------------------------
    // EntryInfoStatistics
    //--------------------------------------------------------------------------------------
    class EntryInfoStatistics : MenuEntry
    {
        public EntryInfoStatistics(Vector2 Position, string Info)
            : base(AllMenus.StatisticsMenu, Info, Position)
        {
        }
    }
}
