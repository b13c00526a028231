/*
 * Keeps best-time and fewest-moves records, each with its holder's gamertag, keyed by difficulty
 * and the set of media ids a puzzle was built from. UpdatePuzzleScore finds a record through
 * GetSharedScore, adds it if missing or lowers its values, and leaves the old values in
 * Core.ScoreEngine for display. MergePlayerScores feeds a player's own scores through the same
 * path. The list is saved and loaded through the storage manager under one key.
 */
using System.Collections.Generic;

namespace GameEngine
{
    public class SharedScoreManager
    {
        public List<SharedScore> SharedScoreList;

        public SharedScoreManager()
        {
            SharedScoreList = new List<SharedScore>();
        }

        public SharedScore GetSharedScore(List<uint> mediaIdList, Dificulty dificulty)
        {
            // A sorted copy, so the caller's list keeps its order and [7,3] matches a stored
            // [3,7]; stored lists are sorted by the PuzzleScore constructor.
            var mediaIdListSorted = new List<uint>(mediaIdList.ToArray());
            mediaIdListSorted.Sort();

            // Linear scan that returns the first record with equal difficulty, length and
            // elements, and null when none matches, including on an empty list.
            foreach (var score in SharedScoreList)
            {
                if (score.Difficulty != dificulty)
                    continue;
                if (mediaIdListSorted.Count != score.MediaIdList.Count)
                    continue;

                bool bEqual = true;
                for (int i = 0; i < mediaIdListSorted.Count; i++)
                {
                    if (mediaIdListSorted[i] != score.MediaIdList[i])
                    {
                        bEqual = false;
                        break;
                    }
                }
                if (bEqual)
                    return score;
            }
            return null;
        }

        public bool UpdatePuzzleScore(List<uint> mediaIdList, Dificulty dificulty, int secondsTaken, int movesMade, string gamertag, bool puzzleSolved)
        {
            // An unsolved puzzle changes nothing, and the previous-score values stay as they were.
            if (!puzzleSolved)
                return false;

            bool mediaIdListUpdated = false;
            // A multi-image puzzle also counts toward each image alone: [3,7] updates the records
            // for [3] and [7] first, then [3,7], and the result is true if any of them changed.
            if (mediaIdList.Count > 1)
            {
                foreach (uint mediaId in mediaIdList)
                {
                    mediaIdListUpdated = mediaIdListUpdated | UpdatePuzzleScore(
                        new List<uint>(1) { mediaId }, dificulty, secondsTaken, movesMade, gamertag, puzzleSolved);
                }
            }

            // This lookup runs after the per-image calls, so the previous-score values left in
            // ScoreEngine are those of the combined record.
            var puzzleScore = GetSharedScore(mediaIdList, dificulty);
            if (puzzleScore == null)//new
            {
                // -1 marks that no earlier score exists.
                Core.ScoreEngine.PreviousSecondsTaken = -1;
                Core.ScoreEngine.PreviousMovesMade = -1;

                if (puzzleSolved)
                {
                    // Don't add degenerate score objects
                    var score = new SharedScore(mediaIdList, dificulty, secondsTaken, movesMade, gamertag);
                    SharedScoreList.Add(score);
                    mediaIdListUpdated = true;
                }

                return mediaIdListUpdated;
            }
            else // !new
            {
                //store the old times to display ingame
                Core.ScoreEngine.PreviousSecondsTaken = puzzleScore.SecondsTaken;
                Core.ScoreEngine.PreviousSecondsTakenGamertag = puzzleScore.SecondsTakenGamertag;
                Core.ScoreEngine.PreviousMovesMade = puzzleScore.MovesMade;
                Core.ScoreEngine.PreviousMovesMadeGamertag = puzzleScore.MovesMadeGamertag;

                // Lower wins and a tie keeps the old holder. Time and moves are judged separately,
                // so the two gamertags can differ.
                if (puzzleScore.SecondsTaken > secondsTaken)
                {
                    puzzleScore.SecondsTaken = secondsTaken;
                    puzzleScore.SecondsTakenGamertag = gamertag;
                    mediaIdListUpdated = true;
                }//end quickest time

                if (puzzleScore.MovesMade > movesMade)
                {
                    puzzleScore.MovesMade = movesMade;
                    puzzleScore.MovesMadeGamertag = gamertag;
                    mediaIdListUpdated = true;
                }//end least moves

                return mediaIdListUpdated;
            }// end not new
        }

        public bool MergePlayerScores(List<PuzzleScore> playerScores, string gamertag)
        {
            bool bMergeSuccessful = false;
            foreach (var puzzleScore in playerScores)
            {
                // Every score is processed whatever the earlier results, because the update call
                // runs before the ||.
                var updateResult = UpdatePuzzleScore(puzzleScore.MediaIdList, puzzleScore.Difficulty, puzzleScore.SecondsTaken, puzzleScore.MovesMade, gamertag, true);
                bMergeSuccessful = bMergeSuccessful || updateResult;
            }

            return bMergeSuccessful;
        }

        public void SaveSharedScore()
        {
            Core.StorageManager.BeginDelayedSharedSave("SharedScore", this.SharedScoreList, null, null);
        }

        public void LoadSharedScore()
        {
            // The load completes in LoadSharedScoreFinished, and the current list stays in use
            // until then.
            Core.StorageManager.BeginSharedLoad("SharedScore", this.SharedScoreList.GetType(), LoadSharedScoreFinished, null);
        }

        private void LoadSharedScoreFinished(LoadState loadstate)
        {
            // A null loaded object keeps the existing list.
            if (loadstate.LoadedObject != null)
            {
                SharedScoreList = (List<SharedScore>)loadstate.LoadedObject;
            }
        }
    }

    public class PuzzleScore
    {
        public List<uint> MediaIdList;
        public Dificulty Difficulty;
        public int SecondsTaken;
        public int MovesMade;
        public PuzzleScore()
        {
            this.MediaIdList = new List<uint>();
            this.Difficulty = Dificulty.Easy;
            this.SecondsTaken = 0;
            this.MovesMade = 0;
        }
        public PuzzleScore(List<uint> mediaIdList, Dificulty dificulty, int secondsTaken, int movesMade)
        {
            // The ids are copied and sorted, so GetSharedScore's element-wise compare works
            // whatever order callers pass them in, and the caller's list is not changed.
            this.MediaIdList = new List<uint>(mediaIdList.ToArray());
            this.MediaIdList.Sort();
            this.Difficulty = dificulty;
            this.SecondsTaken = secondsTaken;
            this.MovesMade = movesMade;
        }
    }

    public class SharedScore : PuzzleScore
    {
        public string SecondsTakenGamertag;
        public string MovesMadeGamertag;

        public SharedScore()
        {
        }
        /// <summary>
        /// A new record starts with one gamertag holding both the time and the moves.
        /// </summary>
        public SharedScore(List<uint> mediaIdList, Dificulty dificulty, int secondsTaken, int movesMade, string gamertag)
            : base(mediaIdList, dificulty, secondsTaken, movesMade)
        {
            this.SecondsTakenGamertag = gamertag;
            this.MovesMadeGamertag = gamertag;
        }

        public SharedScore(PuzzleScore score, string gamertag)
            : base(score.MediaIdList, score.Difficulty, score.SecondsTaken, score.MovesMade)
        {
            this.SecondsTakenGamertag = gamertag;
            this.MovesMadeGamertag = gamertag;
        }

        /// <summary>
        /// Same rule as UpdatePuzzleScore: each value is replaced only by a strictly lower one,
        /// together with its own gamertag.
        /// </summary>
        public void UpdateSharedScore(PuzzleScore score, string gamertag)
        {
            if (this.SecondsTaken > score.SecondsTaken)
            {
                this.SecondsTaken = score.SecondsTaken;
                this.SecondsTakenGamertag = gamertag;
            }
            if (this.MovesMade > score.MovesMade)
            {
                this.MovesMade = score.MovesMade;
                this.MovesMadeGamertag = gamertag;
            }
        }
    }
}
