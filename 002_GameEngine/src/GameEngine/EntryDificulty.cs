/*
 * Menu entry that cycles through three difficulty names; selecting it advances to the next one.
 */
using Microsoft.Xna.Framework;
using Xen;

namespace GameEngine
{
    internal class EntryDificulty : MultipleValueEntry<string>
    {
        public EntryDificulty(Vector2 Position) : base(AllMenus.PlayMenu, "Difficulty: ", Position)
        {
            ValueList.Add("Easy");
            ValueList.Add("Normal");
            ValueList.Add("Hard");
        }

        public override void OnSelect()
        {
            base.OnRight();

        }

        public Dificulty getDificulty()
        {
            // The index is cast straight to Dificulty, so the list order must match the enum's
            // values.
            return (Dificulty)ValueIndex;
        }


    }


}
