/*
 * Builds the menu shown after a round, whether or not the puzzle was solved. It compares this
 * round's time, moves and hints from Core.ScoreEngine with the stored best scores, then adds
 * overall progress and a continue entry. Entering and Update both rebuild EntryList through
 * CreateEntries5, and the right trigger flips _showTimeScores between a time page and a moves
 * page. The other CreateEntries methods lay out the same data in other formats. They all treat -1
 * as "no stored score" and lower values as better, and a round counts as a new score only when the
 * puzzle is solved and strictly beats the stored value. FormatTimeSpanShort turns every duration
 * into short text.
 */
using System;
using Microsoft.Xna.Framework;
using Xen.Graphics;
using Xen;
using Xen.Ex.Graphics.Content;
using Xen.Ex.Graphics;

namespace GameEngine
{
    /// <summary>
    /// Menu shown after the puzzle is complete
    /// </summary>
    public class PostGameMenu : MenuScreen
    {
        #region variables
        //to switch between time scores and moves scores
        private bool _showTimeScores = true;
        #endregion

        #region construction / disposal
        /// <summary>
        /// Passes the menu title to MenuScreen. The constructor adds no entries, because they
        /// depend on the round's scores and are built in Entering.
        /// </summary>
        public PostGameMenu()
            : base("Post-Game Menu")
        {}
        #endregion

        #region main methods
        /// <summary>
        /// Runs when the menu opens for a player. It starts the post-game music, empties EntryList,
        /// builds the entries and only then calls MenuScreen.Entering, so the list is complete
        /// before the base call runs.
        /// </summary>
        public override void Entering(PlayerInformation player)
        {
            Core.MusicEngine.PlayMusic("PostGameMenu");
            EntryList.Clear();
            // Nothing here resets _showTimeScores. On this instance the page shown is whichever
            // one was last toggled to, and it is the time page the first time.
            this.CreateEntries5(player);
            base.Entering(player);
        }

        /// <summary>
        /// Builds two outputs from the same ScoreEngine data. One is a multi-line block of the
        /// stored scores, sent to Core.GraphicsEngine._postGameTexHelper. The other is a menu list
        /// with this round's result, its time and moves, hints, progress and a continue entry.
        /// </summary>
        private void CreateEntries6(PlayerInformation player)
        {
            #region save scores to tex helper
            string nl = Environment.NewLine;
            // The block starts with the difficulty name from the match configuration, followed by
            // a blank line.
            string scoreText = Core.MatchManager.Configuration.dificulty + " Difficulty Scores:" + nl + nl;
            string timeText = null;
            string gamerText = null;
            bool timeIsNew = false;
            bool timeIsOld = false;

            #region check time scores and compose time string
            // Chooses among three cases for the stored time. -1 with an unsolved puzzle means
            // there is nothing to compare. -1 with a solved puzzle means this round sets the first
            // score. Any other value is a stored time in seconds to compare against.
            if (Core.ScoreEngine.PreviousSecondsTaken == -1 && !Core.ScoreEngine.puzzleSolved)
            {
                scoreText += "No Previous Score" + nl;
                timeIsOld = true;
            }
            else if (Core.ScoreEngine.PreviousSecondsTaken == -1 && Core.ScoreEngine.puzzleSolved)
            {
                // There is no stored time and the puzzle is solved, so this round's time is the
                // first score and the round's time entry gets the " (New Score)" label.
                scoreText += "No Previous Score" + nl;
                timeIsNew = true;
                timeIsOld = true;
            }
            else //normal PreviousSecondsTaken > -1
            {
                // The stored time stays current on a tie or when the puzzle is unsolved. For
                // example, stored 90 and played 90.0 gives 90 <= 90 true, so the stored value is
                // listed without the old-score label.
                if (Core.ScoreEngine.PreviousSecondsTaken <= Core.ScoreEngine.timePlayed.TotalSeconds || !Core.ScoreEngine.puzzleSolved)
                {
                    // new TimeSpan(0, 0, s) carries extra seconds into minutes. A stored 125
                    // becomes 2 minutes 5 seconds, which is formatted as "2m 5s".
                    string prevTime = FormatTimeSpanShort(new TimeSpan(0, 0, Core.ScoreEngine.PreviousSecondsTaken));
                    scoreText += " " + prevTime + nl;
                    scoreText += " by " + Core.ScoreEngine.PreviousSecondsTakenGamertag + nl;
                }
                else //previous time is more than new one (AND THE PUZZLE IS SOLVED)
                {
                    // The puzzle is solved and strictly faster. For example, stored 90 and played
                    // 75.4 gives 90 <= 75.4 false, so the stored time is marked "(old score)" and
                    // the round's time gets the new label.
                    string prevTime = FormatTimeSpanShort(new TimeSpan(0, 0, Core.ScoreEngine.PreviousSecondsTaken));
                    scoreText += " " + prevTime + " (old score)" + nl;
                    scoreText += " by " + Core.ScoreEngine.PreviousSecondsTakenGamertag + nl;
                    timeIsNew = true;
                }
            }
            #endregion

            // The blank line keeps the time block apart from the moves block in the text.
            scoreText += nl;

            #region check moves scores and compose moves string
            string movesText = null;
            string movesGamerText = null;
            bool movesAreOld = false;

            // Follows the same rules as the time block. With no stored moves and an unsolved
            // puzzle, no moves lines go into the text block.
            if (Core.ScoreEngine.PreviousMovesMade == -1 && !Core.ScoreEngine.puzzleSolved)
            {
                //add nothing
            }
            else if (Core.ScoreEngine.PreviousMovesMade == -1 && Core.ScoreEngine.puzzleSolved)
            {
                // With no stored moves and a solved puzzle, movesAreOld is set, and it later adds
                // " (New Score)" to the round's moves entry.
                movesAreOld = true;
            }
            else //normal PreviousMovesMadeTaken > -1
            {
                // Compares whole move counts. For example, stored 40 and made 35 on a solved
                // puzzle gives 40 <= 35 false, so the next branch marks the stored count as old.
                if (Core.ScoreEngine.PreviousMovesMade <= Core.ScoreEngine.MovesCounter || !Core.ScoreEngine.puzzleSolved)
                {
                    scoreText += " " + Core.ScoreEngine.PreviousMovesMade + " moves" + nl;
                    scoreText += " by " + Core.ScoreEngine.PreviousMovesMadeGamertag + nl;
                }
                else //previous time is more than new one (AND THE PUZZLE IS SOLVED)
                {
                    scoreText += " " + Core.ScoreEngine.PreviousMovesMade + " moves (old score)" + nl;
                    scoreText += " by " + Core.ScoreEngine.PreviousMovesMadeGamertag + nl;
                    movesAreOld = true;
                }
            }
            #endregion

            // Hands the finished block to the texture helper before the menu entries are built.
            Core.GraphicsEngine._postGameTexHelper.SetText(scoreText);
            #endregion

            string spTwo = Core.MenuGraphics.spacing;
            // Starts an empty list so that the entries below appear in exactly the order they are
            // added.
            EntryList.Clear();
            #region new Puzzle / old Puzzle
            if (Core.ScoreEngine.puzzleSolved)
            {
                EntryList.Add(new EntryInfoPostGame(Vector2.Zero, "Puzzle Solved!"));
            }
            else
            {
                EntryList.Add(new EntryInfoPostGame(Vector2.Zero, "Puzzle Not Solved"));
            }
            // Entries start at Vector2.Zero. The constructor is given only the text.
            EntryList.Add(new EntryInfoPostGame(Vector2.Zero, "You did:"));
            #endregion

            #region time taken
            string timeTaken = FormatTimeSpanShort(Core.ScoreEngine.timePlayed);
            // The round's time is always shown, and " (New Score)" is added only when timeIsNew
            // was set above.
            string timeSuffix = " " + timeTaken + ((timeIsNew) ? " (New Score)" : "");
            EntryInfoPostGame tt = new EntryInfoPostGame(Vector2.Zero, timeSuffix);
            EntryList.Add(tt);
            #endregion

            #region moves made
            // The " (New Score)" label on the moves entry follows movesAreOld.
            string movesSuffix = " " + Core.ScoreEngine.MovesCounter + " moves" + ((movesAreOld) ? " (New Score)" : "");
            EntryInfoPostGame mm = new EntryInfoPostGame(Vector2.Zero, movesSuffix);
            EntryList.Add(mm);
            #endregion

            #region hints
            // The hints entry appears only when hints were used. A count of 1 gives "used 1 hint"
            // and 3 gives "used 3 hints".
            if (Core.ScoreEngine.hintsCounter > 0)
            {
                EntryList.Add(new EntryInfoPostGame(Vector2.Zero, "used " + Core.ScoreEngine.hintsCounter + ((Core.ScoreEngine.hintsCounter == 1) ? " hint" : " hints")));
            }
            #endregion

            #region total progress
            // Progress is the number of solved media IDs for this player divided by the library
            // size, both cast to float before dividing.
            float totalMedia = (float)MediaProvider.SizeOfMediaLibrary;
            float solvedMedia = (float)player.ScoreInformation.SolvedMediaIDList.Count;
            // "P1" formats the ratio as a percentage with one decimal. For example, 3 solved of 12
            // gives 0.25, shown as 25.0 with the culture's percent sign.
            EntryList.Add(new EntryInfoPostGame(Vector2.Zero, "Total progress:" + spTwo + (solvedMedia / totalMedia).ToString("P1")));
            #endregion

            #region continue button
            // The blank entry spaces the continue entry away from the info lines.
            EntryList.Add(new EntryInfoPostGame(Vector2.Zero, " "));
            EntryList.Add(new EntryContinue(Vector2.Zero));
            #endregion

            // The continue entry is the last one added, so the selection starts on it.
            SelectedEntryIndex = EntryList.Count - 1;
        }

        /// <summary>
        /// Rebuilds the whole list on each call. It is called from Entering and again from Update
        /// whenever the page is toggled. The order is solved status, hints, then either the time
        /// page or the moves page, then progress, a spacer and continue. Each page has a "you did"
        /// line, a stored-score line and an optional line naming who holds the stored score.
        /// </summary>
        private void CreateEntries5(PlayerInformation player)
        {
            string spTwo = Core.MenuGraphics.spacing;
            // Clearing here lets Update call this method repeatedly without entries piling up.
            EntryList.Clear();

            #region new Puzzle / old Puzzle
            if (Core.ScoreEngine.puzzleSolved)
            {
                EntryList.Add(new EntryInfoPostGame(Vector2.Zero, "Puzzle Solved!"));
            }
            else
            {
                EntryList.Add(new EntryInfoPostGame(Vector2.Zero, "Puzzle Not Solved"));
            }
            #endregion

            #region hints
            // Appears only when at least one hint was used, with a singular or plural noun.
            if (Core.ScoreEngine.hintsCounter > 0)
            {
                EntryList.Add(new EntryInfoPostGame(Vector2.Zero, "used " + Core.ScoreEngine.hintsCounter + ((Core.ScoreEngine.hintsCounter == 1) ? " hint" : " hints")));
            }
            #endregion

            #region time score
            // _showTimeScores picks the time page. When it is false, the moves page below is built
            // instead.
            if (_showTimeScores)
            {
                string timeText = null;
                string gamerText = null;
                bool timeIsNew = false;
                #region check and compose time string
                // The same three cases as elsewhere: -1 unsolved, -1 solved (a first score), or a
                // stored time to compare.
                if (Core.ScoreEngine.PreviousSecondsTaken == -1 && !Core.ScoreEngine.puzzleSolved)
                {
                    timeText = "no previous score";
                }
                else if (Core.ScoreEngine.PreviousSecondsTaken == -1 && Core.ScoreEngine.puzzleSolved)
                {
                    string newTime = FormatTimeSpanShort(Core.ScoreEngine.timePlayed);
                    timeText = "no previous score";
                    // A solved round with no stored time is marked new on the "you did" line.
                    timeIsNew = true;
                }
                else //normal PreviousSecondsTaken > -1
                {
                    // A tie or an unsolved puzzle keeps the stored time as the current score,
                    // shown as "score is ...".
                    if (Core.ScoreEngine.PreviousSecondsTaken <= Core.ScoreEngine.timePlayed.TotalSeconds || !Core.ScoreEngine.puzzleSolved)
                    {
                        string prevTime = FormatTimeSpanShort(new TimeSpan(0, 0, Core.ScoreEngine.PreviousSecondsTaken));
                        timeText = "score is " + prevTime;
                        gamerText = "by " + Core.ScoreEngine.PreviousSecondsTakenGamertag;
                    }
                    else //previous time is more than new one (AND THE PUZZLE IS SOLVED)
                    {
                        string prevTime = FormatTimeSpanShort(new TimeSpan(0, 0, Core.ScoreEngine.PreviousSecondsTaken));
                        // A solved, strictly faster round turns the stored time into past tense,
                        // "score was ...", and flags the round as new.
                        timeText = "score was " + prevTime;
                        gamerText = "by " + Core.ScoreEngine.PreviousSecondsTakenGamertag;
                        timeIsNew = true;
                    }
                }
                #endregion

                string youInfo = FormatTimeSpanShort(Core.ScoreEngine.timePlayed);
                // For example, 125 seconds played on a new score gives "you did 2m 5s (New)".
                string youTimeText = "you did " + youInfo + ((timeIsNew) ? " (New)" : "");
                EntryList.Add(new EntryInfoPostGame(Vector2.Zero, youTimeText));
                // Every branch above assigns timeText, so this line is always added.
                EntryList.Add(new EntryInfoPostGame(Vector2.Zero, timeText));
                // gamerText stays null when there is no stored time, and then no holder line is
                // added.
                if (gamerText != null)
                {
                    EntryInfoPostGame egt = new EntryInfoPostGame(Vector2.Zero, gamerText);
                    egt._entryText.SetText(gamerText);
                    EntryList.Add(egt);
                }
            }
            #endregion

            #region moves score
            else //_showTimeScores == false
            {
                string movesText = null;
                string movesGamerText = null;
                bool movesAreNew = false;
                #region check and compose Moves string
                // Mirrors the time page using PreviousMovesMade, PreviousMovesMadeGamertag and
                // MovesCounter.
                if (Core.ScoreEngine.PreviousMovesMade == -1 && !Core.ScoreEngine.puzzleSolved)
                {
                    movesText = "no previous score";
                }
                else if (Core.ScoreEngine.PreviousMovesMade == -1 && Core.ScoreEngine.puzzleSolved)
                {
                    movesText = "no previous score";
                    movesAreNew = true;
                }
                else //normal PreviousMovesMade > -1
                {

                    // A tie keeps the stored count. For example, stored 35 and made 35 gives
                    // "score is 35 moves" with no new flag.
                    if (Core.ScoreEngine.PreviousMovesMade <= Core.ScoreEngine.MovesCounter || !Core.ScoreEngine.puzzleSolved)
                    {
                        movesText = "score is " + Core.ScoreEngine.PreviousMovesMade + " moves";
                        movesGamerText = "by " + Core.ScoreEngine.PreviousMovesMadeGamertag;
                    }
                    else //previous time is more than new one (AND THE PUZZLE IS SOLVED)
                    {
                        movesText = "score was " + Core.ScoreEngine.PreviousMovesMade + " moves";
                        movesGamerText = "by " + Core.ScoreEngine.PreviousMovesMadeGamertag;
                        movesAreNew = true;
                    }
                }
                #endregion

                // For example, 30 moves beating a stored 35 on a solved puzzle gives "you did 30
                // moves (New)".
                string youMovesText = "you did " + Core.ScoreEngine.MovesCounter + " moves" + ((movesAreNew) ? " (New)" : "");
                EntryList.Add(new EntryInfoPostGame(Vector2.Zero, youMovesText));
                EntryList.Add(new EntryInfoPostGame(Vector2.Zero, movesText));
                // The holder line is added only when a stored move count exists.
                if (movesGamerText != null)
                {
                    EntryInfoPostGame emgt = new EntryInfoPostGame(Vector2.Zero, movesGamerText);
                    emgt._entryText.SetText(movesGamerText);
                    EntryList.Add(emgt);
                }
            }
            #endregion

            #region total progress
            float totalMedia = (float)MediaProvider.SizeOfMediaLibrary;
            float solvedMedia = (float)player.ScoreInformation.SolvedMediaIDList.Count;
            // Uses the same progress ratio and "P1" percentage as the other builders.
            EntryList.Add(new EntryInfoPostGame(Vector2.Zero, "Total progress:" + spTwo + (solvedMedia / totalMedia).ToString("P1")));
            #endregion

            #region continue button
            EntryList.Add(new EntryInfoPostGame(Vector2.Zero, " "));
            EntryList.Add(new EntryContinue(Vector2.Zero));
            #endregion

            // The selection lands on the continue entry. Each toggle in Update therefore moves the
            // selection back to continue.
            SelectedEntryIndex = EntryList.Count - 1;
        }

        /// <summary>
        /// Appends to EntryList without clearing it, so it expects an empty list. It writes a
        /// compact layout: status, one combined result line, a "Scores:" heading, stored time and
        /// moves lines, progress and continue.
        /// </summary>
        private void CreateEntries4(PlayerInformation player)
        {
            string spTwo = Core.MenuGraphics.spacing;

            #region new Puzzle / old Puzzle
            if (Core.ScoreEngine.puzzleSolved)
            {
                EntryList.Add(new EntryInfoPostGame(Vector2.Zero, "Puzzle Solved"));
            }
            else
            {
                EntryList.Add(new EntryInfoPostGame(Vector2.Zero, "Puzzle Not Solved"));
            }
            #endregion

            #region time score
            string timeText;
            bool timeRecordBeaten = false;
            // Only a solved round with no stored time counts as a first score. Every other case
            // goes to the comparison below.
            if (Core.ScoreEngine.PreviousSecondsTaken == -1 && Core.ScoreEngine.puzzleSolved)
            {
                string nowScore = FormatTimeSpanShort(Core.ScoreEngine.timePlayed);
                timeText = nowScore + " (New)";
            }
            else
            {
                // On a tie or an unsolved puzzle, the line names the stored time and its holder.
                if (Core.ScoreEngine.PreviousSecondsTaken <= Core.ScoreEngine.timePlayed.TotalSeconds || !Core.ScoreEngine.puzzleSolved)
                {
                    string prevScore = FormatTimeSpanShort(new TimeSpan(0, 0, Core.ScoreEngine.PreviousSecondsTaken));
                    string prevGamer = Core.ScoreEngine.PreviousSecondsTakenGamertag;
                    timeText = prevScore + " by " + prevGamer;
                }
                else //previous time is more than new one (AND THE PUZZLE IS SOLVED)
                {
                    string prevScore = FormatTimeSpanShort(new TimeSpan(0, 0, Core.ScoreEngine.PreviousSecondsTaken));
                    string prevGamer = Core.ScoreEngine.PreviousSecondsTakenGamertag;
                    // A solved round that is strictly faster adds " (Beaten!)" to the stored line
                    // and sets the flag used by the combined line.
                    timeText = prevScore + " by " + prevGamer + " (Beaten!)";
                    timeRecordBeaten = true;
                }
            }
            #endregion

            #region moves score
            string movesText;
            bool movesRecordBeaten = false;
            // Follows the time logic, using move counts.
            if (Core.ScoreEngine.PreviousMovesMade == -1 && Core.ScoreEngine.puzzleSolved)
            {
                movesText = Core.ScoreEngine.MovesCounter + " moves (New)";
            }
            else
            {
                if (Core.ScoreEngine.PreviousMovesMade <= Core.ScoreEngine.MovesCounter || !Core.ScoreEngine.puzzleSolved)
                {
                    string prevGamer = Core.ScoreEngine.PreviousMovesMadeGamertag;
                    movesText = Core.ScoreEngine.PreviousMovesMade + " moves by " + prevGamer;
                }
                else //previous time is more than new one (AND THE PUZZLE IS SOLVED)
                {
                    string prevGamer = Core.ScoreEngine.PreviousMovesMadeGamertag;
                    movesText = Core.ScoreEngine.PreviousMovesMade + " moves by " + prevGamer + " (Beaten!)";
                    movesRecordBeaten = true;
                }
            }
            #endregion

            #region compose total
            string Total = FormatTimeSpanShort(Core.ScoreEngine.timePlayed);
            // A "!" follows each beaten value. For example, 125 seconds beating the stored time,
            // 35 moves not beaten and 2 hints gives "2m 5s!   35 moves   2 hints".
            string allTogether = Total + ((timeRecordBeaten) ? "!" : "") + "   " + Core.ScoreEngine.MovesCounter + " moves" + ((movesRecordBeaten) ? "!" : "");
            if (Core.ScoreEngine.hintsCounter > 0)
            {
                // This format always uses the plural "hints".
                allTogether += "   " + Core.ScoreEngine.hintsCounter + " hints";
            }
            EntryList.Add(new EntryInfoPostGame(Vector2.Zero, allTogether));
            #endregion

            EntryList.Add(new EntryInfoPostGame(Vector2.Zero, "Scores: "));
            EntryList.Add(new EntryInfoPostGame(Vector2.Zero, timeText));
            EntryList.Add(new EntryInfoPostGame(Vector2.Zero, movesText));

            #region total progress
            float totalMedia = (float)MediaProvider.SizeOfMediaLibrary;
            float solvedMedia = (float)player.ScoreInformation.SolvedMediaIDList.Count;
            EntryList.Add(new EntryInfoPostGame(Vector2.Zero, "Total progress:" + spTwo + (solvedMedia / totalMedia).ToString("P1")));
            #endregion

            #region continue button
            // The selected index is not changed here.
            EntryList.Add(new EntryContinue(Vector2.Zero));
            #endregion
        }

        /// <summary>
        /// Appends without clearing. It writes status, a combined result line with "(New)" labels,
        /// an optional hints line, the stored-score lines where they exist, progress and continue.
        /// </summary>
        private void CreateEntries3(PlayerInformation player)
        {
            string spTwo = Core.MenuGraphics.spacing;

            #region new Puzzle / old Puzzle
            if (Core.ScoreEngine.puzzleSolved)
            {
                EntryList.Add(new EntryInfoPostGame(Vector2.Zero, "Puzzle Solved"));
            }
            else
            {
                EntryList.Add(new EntryInfoPostGame(Vector2.Zero, "Puzzle Not Solved"));
            }
            #endregion

            #region time score
            string timeText;
            bool timeRecordBeaten = false;
            // With no stored time on an unsolved puzzle, the line reads "no previous score".
            if (Core.ScoreEngine.PreviousSecondsTaken == -1 && !Core.ScoreEngine.puzzleSolved)
            {
                timeText = "no previous score";
            }
            else if (Core.ScoreEngine.PreviousSecondsTaken == -1 && Core.ScoreEngine.puzzleSolved)
            {
                string nowScore = FormatTimeSpanShort(Core.ScoreEngine.timePlayed);
                // A first solved score shows a dash for the stored value and flags the time as
                // new.
                timeText = "Score:  -";
                timeRecordBeaten = true;
            }
            else //normal PreviousSecondsTaken > -1
            {
                if (Core.ScoreEngine.PreviousSecondsTaken <= Core.ScoreEngine.timePlayed.TotalSeconds || !Core.ScoreEngine.puzzleSolved)
                {
                    string prevScore = FormatTimeSpanShort(new TimeSpan(0, 0, Core.ScoreEngine.PreviousSecondsTaken));
                    string prevGamer = "(" + Core.ScoreEngine.PreviousSecondsTakenGamertag + ")";
                    // The holder's name is shown in parentheses after the stored time, for example
                    // "Score: 2m 5s (name)".
                    timeText = "Score: " + prevScore + " " + prevGamer;
                }
                else //previous time is more than new one (AND THE PUZZLE IS SOLVED)
                {
                    string prevScore = FormatTimeSpanShort(new TimeSpan(0, 0, Core.ScoreEngine.PreviousSecondsTaken));
                    string prevGamer = "(" + Core.ScoreEngine.PreviousSecondsTakenGamertag + ")";
                    timeText = "Score: " + prevScore + " " + prevGamer;
                    timeRecordBeaten = true;
                }
            }
            #endregion

            #region moves score
            string movesText;
            bool movesRecordBeaten = false;
            // With no stored moves, movesText is null, so no stored-moves line is added below.
            if (Core.ScoreEngine.PreviousMovesMade == -1 && !Core.ScoreEngine.puzzleSolved)
            {
                movesText = null;
            }
            else if (Core.ScoreEngine.PreviousMovesMade == -1 && Core.ScoreEngine.puzzleSolved)
            {
                movesText = null;
                // A first solved score still sets the new flag, even though no stored line is
                // shown.
                movesRecordBeaten = true;
            }
            else //normal PreviousMovesMade > -1
            {

                if (Core.ScoreEngine.PreviousMovesMade <= Core.ScoreEngine.MovesCounter || !Core.ScoreEngine.puzzleSolved)
                {
                    string prevGamer = "(" + Core.ScoreEngine.PreviousMovesMadeGamertag + ")";
                    movesText = "Score: " + Core.ScoreEngine.PreviousMovesMade + " moves " + prevGamer;
                }
                else //previous time is more than new one (AND THE PUZZLE IS SOLVED)
                {
                    string prevGamer = "(" + Core.ScoreEngine.PreviousMovesMadeGamertag + ")";
                    movesText = "Score: " + Core.ScoreEngine.PreviousMovesMade + " moves " + prevGamer;
                    movesRecordBeaten = true;
                }
            }
            #endregion

            #region compose total
            string Total = FormatTimeSpanShort(Core.ScoreEngine.timePlayed);
            // Moves come first in this line. For example, 30 moves (new) in 125 seconds gives "30
            // moves (New)      2m 5s".
            string allTogether = Core.ScoreEngine.MovesCounter + " moves" + ((movesRecordBeaten) ? " (New)" : "") + "      " + Total + ((timeRecordBeaten) ? " (New)" : "") ;
            EntryList.Add(new EntryInfoPostGame(Vector2.Zero, allTogether));
            if (Core.ScoreEngine.hintsCounter > 0)
            {
                // The hints get their own entry, with a singular or plural noun.
                EntryList.Add(new EntryInfoPostGame(Vector2.Zero, Core.ScoreEngine.hintsCounter + ((Core.ScoreEngine.hintsCounter == 1) ? " hint" : " hints")));
            }
            #endregion

            // When a record was beaten, that entry's DisabledColor is set to the menu's TextColor.
            // Other entries keep the default DisabledColor.
            Color relevantColor = Core.MenuGraphics.TextColor;
            if (timeText != null)
            {
                EntryInfoPostGame entryInfoPostGameTime = new EntryInfoPostGame(Vector2.Zero, timeText);
                if (timeRecordBeaten)
                    entryInfoPostGameTime.DisabledColor = relevantColor;
                EntryList.Add(entryInfoPostGameTime);
            }
            // The stored-moves entry is added only when movesText was set above.
            if (movesText != null)
            {
                EntryInfoPostGame entryInfoPostGameMoves = new EntryInfoPostGame(Vector2.Zero, movesText);
                if (movesRecordBeaten)
                    entryInfoPostGameMoves.DisabledColor = relevantColor;
                EntryList.Add(entryInfoPostGameMoves);
            }

            #region total progress
            float totalMedia = (float)MediaProvider.SizeOfMediaLibrary;
            float solvedMedia = (float)player.ScoreInformation.SolvedMediaIDList.Count;
            EntryList.Add(new EntryInfoPostGame(Vector2.Zero, "Total progress:" + spTwo + (solvedMedia / totalMedia).ToString("P1")));
            #endregion

            #region continue button
            EntryList.Add(new EntryContinue(Vector2.Zero));
            #endregion
        }

        /// <summary>
        /// Appends without clearing. It uses labeled lines: "Time Score" / "Old Time Score" and
        /// "Moves Score" / "Old Moves Score", after a combined "Time: ... Moves: ..." line.
        /// </summary>
        private void CreateEntries2(PlayerInformation player)
        {
            string spTwo = Core.MenuGraphics.spacing;

            #region new Puzzle / old Puzzle
            if (Core.ScoreEngine.puzzleSolved)
            {
                EntryList.Add(new EntryInfoPostGame(Vector2.Zero, "Puzzle Solved"));
            }
            else
            {
                EntryList.Add(new EntryInfoPostGame(Vector2.Zero, "Puzzle Not Solved"));
            }
            #endregion

            #region time score
            string timeText;
            bool timeRecordBeaten = false;
            // A first solved score shows this round's time itself as the score, labeled "(New)".
            if (Core.ScoreEngine.PreviousSecondsTaken == -1 && Core.ScoreEngine.puzzleSolved)
            {
                string nowScore = FormatTimeSpanShort(Core.ScoreEngine.timePlayed);
                timeText = "Time Score: " + nowScore + " (New)";
            }
            else
            {
                if (Core.ScoreEngine.PreviousSecondsTaken <= Core.ScoreEngine.timePlayed.TotalSeconds || !Core.ScoreEngine.puzzleSolved)
                {
                    string prevScore = FormatTimeSpanShort(new TimeSpan(0, 0, Core.ScoreEngine.PreviousSecondsTaken));
                    string prevGamer = "(" + Core.ScoreEngine.PreviousSecondsTakenGamertag + ")";
                    timeText = "Time Score: " + prevScore + " " + prevGamer;
                }
                else //previous time is more than new one (AND THE PUZZLE IS SOLVED)
                {
                    string prevScore = FormatTimeSpanShort(new TimeSpan(0, 0, Core.ScoreEngine.PreviousSecondsTaken));
                    string prevGamer = "(" + Core.ScoreEngine.PreviousSecondsTakenGamertag + ")";
                    // A beaten stored time is relabeled "Old Time Score" and sets the flag for the
                    // "!" mark.
                    timeText = "Old Time Score: " + prevScore + " " + prevGamer;
                    timeRecordBeaten = true;
                }
            }
            #endregion

            #region moves score
            string movesText;
            bool movesRecordBeaten = false;
            if (Core.ScoreEngine.PreviousMovesMade == -1 && Core.ScoreEngine.puzzleSolved)
            {
                // A first solved score shows this round's moves as the score, labeled "(New)".
                movesText = "Moves Score: " + Core.ScoreEngine.MovesCounter + " (New)";
            }
            else
            {
                if (Core.ScoreEngine.PreviousMovesMade <= Core.ScoreEngine.MovesCounter || !Core.ScoreEngine.puzzleSolved)
                {
                    string prevGamer = "(" + Core.ScoreEngine.PreviousMovesMadeGamertag + ")";
                    movesText = "Moves Score: " + Core.ScoreEngine.PreviousMovesMade + " " + prevGamer;
                }
                else //previous time is more than new one (AND THE PUZZLE IS SOLVED)
                {
                    string prevGamer = "(" + Core.ScoreEngine.PreviousMovesMadeGamertag + ")";
                    // A beaten stored count is relabeled "Old Moves Score".
                    movesText = "Old Moves Score: " + Core.ScoreEngine.PreviousMovesMade + " " + prevGamer;
                    movesRecordBeaten = true;
                }
            }
            #endregion

            #region compose total
            string Total = FormatTimeSpanShort(Core.ScoreEngine.timePlayed);
            // For example, 125 seconds (beaten), 35 moves and 2 hints gives "Time: 2m 5s!  Moves:
            // 35 Hints: 2".
            string allTogether = "Time: " + Total + ((timeRecordBeaten) ? "!" : "") 
                + "  Moves: " + Core.ScoreEngine.MovesCounter + ((movesRecordBeaten) ? "!" : "");
            if (Core.ScoreEngine.hintsCounter > 0)
            {
                allTogether += " Hints: " + Core.ScoreEngine.hintsCounter;
            }
            EntryList.Add(new EntryInfoPostGame(Vector2.Zero, allTogether));
            #endregion

            EntryList.Add(new EntryInfoPostGame(Vector2.Zero, timeText));
            EntryList.Add(new EntryInfoPostGame(Vector2.Zero, movesText));

            #region total progress
            float totalMedia = (float)MediaProvider.SizeOfMediaLibrary;
            float solvedMedia = (float)player.ScoreInformation.SolvedMediaIDList.Count;
            EntryList.Add(new EntryInfoPostGame(Vector2.Zero, "Total progress:" + spTwo + (solvedMedia/totalMedia).ToString("P1")));
            #endregion

            #region continue button
            EntryList.Add(new EntryContinue(Vector2.Zero));
            #endregion
        }

        /// <summary>
        /// Appends without clearing. It writes row pairs for time and moves through AddTimeTaken
        /// and AddMovesMade, then a hints entry and progress.
        /// </summary>
        private void CreateEntries(PlayerInformation player)
        {
            string spTwo = Core.MenuGraphics.spacing;

            #region new Puzzle / old Puzzle
            if (Core.ScoreEngine.puzzleSolved)
            {
                EntryList.Add(new EntryInfoPostGame(Vector2.Zero, "Puzzle Solved"));
            }
            else
            {
                EntryList.Add(new EntryInfoPostGame(Vector2.Zero, "Puzzle Not Solved"));
            }
            #endregion

            #region time and moves taken
            // AddTimeTaken also appends the continue entry, so it sits between the time rows and
            // the moves rows.
            AddTimeTaken();
            AddMovesMade();
            #endregion

            #region moves per second
            string movesPerSecondString = "not available";
            // The rate is computed only when some time has passed. Otherwise the text stays "not
            // available" and no division by zero happens.
            if (Core.ScoreEngine.timePlayed.TotalSeconds != 0)
            {
                double result = (double)(Core.ScoreEngine.MovesCounter) / Core.ScoreEngine.timePlayed.TotalSeconds;
                // Small rates keep three decimals, larger ones keep one. For example, 30 moves in
                // 120 s gives 0.25, shown as "0.250", while 90 moves in 60 s gives 1.5, shown as
                // "1.5".
                if (result < 0.5)
                {
                    movesPerSecondString = result.ToString("F3");
                }
                else
                {
                    movesPerSecondString = result.ToString("F1");
                }
            }
            #endregion

            #region hints used
            if (Core.ScoreEngine.hintsCounter > 0)
            {
                // The count follows the label and spacing, with no singular or plural noun.
                EntryList.Add(new EntryInfoPostGame(Vector2.Zero, "Hints used:" + spTwo + Core.ScoreEngine.hintsCounter));
            }
            #endregion

            #region total progress
            float totalMedia = (float)MediaProvider.SizeOfMediaLibrary;
            float solvedMedia = (float)player.ScoreInformation.SolvedMediaIDList.Count;
            EntryList.Add(new EntryInfoPostGame(Vector2.Zero, "Total progress:" + spTwo + (solvedMedia/totalMedia).ToString("P1")));
            #endregion
        }

        /// <summary>
        /// Appends two rows, this round's time and the stored time, followed by a continue entry. A
        /// solved round with no stored time, or one strictly faster than the stored time, is
        /// labeled "(Record!)".
        /// </summary>
        private void AddTimeTaken()
        {
            string spTwo = Core.MenuGraphics.spacing;
            // A first solved score has no stored time, so the stored row shows a dash.
            if (Core.ScoreEngine.PreviousSecondsTaken == -1 && Core.ScoreEngine.puzzleSolved)
            {
                string newTime = FormatTimeSpanShort(Core.ScoreEngine.timePlayed);
                EntryList.Add(new EntryInfoPostGame(Vector2.Zero, "Time taken:" + spTwo + newTime + " (Record!)"));
                EntryList.Add(new EntryInfoPostGame(Vector2.Zero, "Old Time record:" + spTwo + "-"));
            }
            else
            {
                // On a tie or an unsolved puzzle, the round's time is shown plain and the stored
                // row lists the holder without parentheses.
                if (Core.ScoreEngine.PreviousSecondsTaken <= Core.ScoreEngine.timePlayed.TotalSeconds || !Core.ScoreEngine.puzzleSolved)
                {
                    string newTime = FormatTimeSpanShort(Core.ScoreEngine.timePlayed);
                    EntryList.Add(new EntryInfoPostGame(Vector2.Zero, "Time taken:" + spTwo + newTime));

                    string prevTime = FormatTimeSpanShort(new TimeSpan(0, 0, Core.ScoreEngine.PreviousSecondsTaken));
                    EntryList.Add(new EntryInfoPostGame(Vector2.Zero, "Time record:" + spTwo + prevTime + spTwo + Core.ScoreEngine.PreviousSecondsTakenGamertag));
                }
                else //previous time is more than new one (AND THE PUZZLE IS SOLVED)
                {
                    string newTime = FormatTimeSpanShort(Core.ScoreEngine.timePlayed);
                    EntryList.Add(new EntryInfoPostGame(Vector2.Zero, "Time taken:" + spTwo + newTime + " (Record!)"));

                    string prevTime = FormatTimeSpanShort(new TimeSpan(0, 0, Core.ScoreEngine.PreviousSecondsTaken));
                    // A beaten record keeps the old time in the "Old Time record" row, with the
                    // holder in spaced parentheses.
                    EntryList.Add(new EntryInfoPostGame(Vector2.Zero, "Old Time record:" + spTwo + prevTime + spTwo + "( " + Core.ScoreEngine.PreviousSecondsTakenGamertag + " )"));
                }
            }
            // The continue entry is added here, after the time rows, for each of the three cases.
            EntryList.Add(new EntryContinue(Vector2.Zero));
        }

        /// <summary>
        /// Builds the moves rows the same way as AddTimeTaken, comparing MovesCounter with
        /// PreviousMovesMade. It adds no continue entry.
        /// </summary>
        private void AddMovesMade()
        {
            string spTwo = Core.MenuGraphics.spacing;
            if (Core.ScoreEngine.PreviousMovesMade == -1 && Core.ScoreEngine.puzzleSolved)
            {
                EntryList.Add(new EntryInfoPostGame(Vector2.Zero, "Moves performed:" + spTwo + Core.ScoreEngine.MovesCounter + " (Record!)"));
                EntryList.Add(new EntryInfoPostGame(Vector2.Zero, "Old Moves record:" + spTwo + "-"));
            }
            else
            {
                // For example, stored 40 and made 45 on a solved puzzle shows "Moves performed:
                // 45" and "Moves record: 40" with the holder.
                if (Core.ScoreEngine.PreviousMovesMade <= Core.ScoreEngine.MovesCounter || !Core.ScoreEngine.puzzleSolved)
                {
                    EntryList.Add(new EntryInfoPostGame(Vector2.Zero, "Moves performed:" + spTwo + Core.ScoreEngine.MovesCounter));
                    EntryList.Add(new EntryInfoPostGame(Vector2.Zero, "Moves record:" + spTwo + Core.ScoreEngine.PreviousMovesMade + spTwo + Core.ScoreEngine.PreviousMovesMadeGamertag));
                }
                else //previous Moves is more than new one (AND THE PUZZLE IS SOLVED)
                {
                    EntryList.Add(new EntryInfoPostGame(Vector2.Zero, "Moves performed:" + spTwo + Core.ScoreEngine.MovesCounter + " (Record!)"));
                    EntryList.Add(new EntryInfoPostGame(Vector2.Zero, "Old Moves record:" + spTwo + Core.ScoreEngine.PreviousMovesMade + spTwo + "( " + Core.ScoreEngine.PreviousMovesMadeGamertag + " )"));
                }
            }
        }

        /// <summary>
        /// Gives one of three short forms, keeping only the two largest units. For example, 1:05:30
        /// becomes "1h 5m" (seconds dropped), 0:02:07 becomes "2m 7s", and 0:00:45 becomes "45
        /// seconds".
        /// </summary>
        private string FormatTimeSpanShort(TimeSpan timeSpan)
        {
            string res = "";
            // TimeSpan.Hours is the hour component only, 0 to 23, so whole days do not appear in
            // the text.
            if (timeSpan.Hours > 0)
            {
                res += timeSpan.Hours + "h ";

                res += timeSpan.Minutes + "m";
            }
            else if (timeSpan.Minutes > 0)
            {
                res += timeSpan.Minutes + "m ";

                res += timeSpan.Seconds + "s";
            }
            else
            {
                // Under one minute the full word is used, so 0 seconds gives "0 seconds".
                res += timeSpan.Seconds + " seconds";
            }
            return res;
        }
        #endregion

        #region update
        /// <summary>
        /// Each frame this checks the active player's right trigger. A press flips between the time
        /// and moves pages and rebuilds the list before the base update runs.
        /// </summary>
        public override UpdateFrequency Update(UpdateState state)
        {
            PlayerInformation player = Core.MenuManager.ActivePlayer;
            if (player != null)
            {
                // Input is read only when there is an active player, indexed by that player's
                // PlayerIndex.
                if (state.PlayerInput[Core.MenuManager.ActivePlayer.PlayerIndex].InputState.Buttons.RightTrigger
                    .OnPressed)
                {
                    _showTimeScores = !_showTimeScores;
                    // The rebuild clears the list and puts the selection back on continue.
                    CreateEntries5(Core.MenuManager.ActivePlayer);
                }
            }
            return base.Update(state);
        }

        /// <summary>
        /// Restarts the match through MatchManager when X is pressed. The handler does not look at
        /// the selected entry.
        /// </summary>
        public override void PressedX(PlayerInformation playerInformation)
        {
            Core.MatchManager.RestartMatch();
        }
        #endregion
    }
}
