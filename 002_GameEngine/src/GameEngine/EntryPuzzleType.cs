/*
 * Two play-menu entries that each cycle through a fixed list of names when selected and report the
 * chosen position as an enum value.
 */
using Microsoft.Xna.Framework;
using Xen;

namespace GameEngine
{
    internal class EntryPuzzleType : MultipleValueEntry<string>
    {
        public EntryPuzzleType(Vector2 Position) : base(AllMenus.PlayMenu, "Puzzle Type: ", Position)
        {
            ValueList.Add("Simple");
            ValueList.Add("Double Sided");
        }

        public override void OnSelect()
        {
            base.OnRight();
        }

        /// <summary>
        /// Casts the index directly, so the names must stay in the same order as the PuzzleType
        /// values.
        /// </summary>
        public PuzzleType getPuzzleType()
        {
            return (PuzzleType)ValueIndex;
        }
    }


    internal class EntryFaceType : MultipleValueEntry<string>
    {
        public EntryFaceType(Vector2 Position) : base(AllMenus.PlayMenu, "Face Type: ", Position)
        {
            ValueList.Add("Static");
            ValueList.Add("Video");
            ValueList.Add("Scene");
        }

        public override void OnSelect()
        {
            base.OnRight();
        }

        /// <summary>
        /// Casts index 0, 1 or 2 to FaceType in the order the names are listed.
        /// </summary>
        public FaceType getPuzzleType()
        {
            return (FaceType)ValueIndex;
        }

    }
}
