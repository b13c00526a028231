/*
 * Menu entry that holds a list of values and the index of the one shown. Left and right step
 * through the list with wraparound and a sound. PreDraw writes the name and the current value into
 * the entry text.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Xen;

namespace GameEngine
{
    public abstract class MultipleValueEntry<T> : MenuEntry
    {

        public List<T> ValueList;
        public int ValueIndex;

        public T CurrentValue
        {
            // Returns default(T) when the index is outside the list, for example when the list is
            // empty.
            get
            {
                if (ValueIndex >= 0 && ValueIndex < ValueList.Count)
                    return ValueList[ValueIndex];
                else return default(T);
            }
            set
            {
                // Scans the whole list, so with duplicates the last match wins; no match leaves
                // ValueIndex as it was.
                for (int i = 0; i < ValueList.Count; i++) if (ValueList[i].Equals(value)) ValueIndex = i;
            }
        }
        
        public MultipleValueEntry(MenuScreen OwnerMenu_) : base(OwnerMenu_)
        {
            ValueIndex = 0;
            ValueList = new List<T>();
        }

        public MultipleValueEntry(MenuScreen OwnerMenu_, string Name_, Vector2 Position_)
            : base(OwnerMenu_, Name_, Position_)
        {
            ValueIndex = 0;
            ValueList = new List<T>();
           
        }

        public void addValue(T t)
        {
            ValueList.Add(t);
        }

        public void clearValues()
        {
            ValueList.Clear();
        }

        public override void OnSelect()
        {
        }

        public override void OnRight()
        {
            // With fewer than two values nothing happens: no index change, no sound and no base
            // call.
            if (ValueList.Count < 2) return;
            ValueIndex++;
            
            // Wraps past the end: with three values, index 2 moves to 0.
            if (ValueIndex >= ValueList.Count) ValueIndex = 0;
            Core.SoundEngine.PlaySound("MenuRight");
            base.OnRight();
        }

        public override void OnLeft()
        {
            if (ValueList.Count < 2) return;

            ValueIndex--;
            // Wraps below zero: with three values, index 0 moves to 2.
            if (ValueIndex < 0) ValueIndex = ValueList.Count - 1;
            Core.SoundEngine.PlaySound("MenuLeft");
            base.OnLeft();
        }

        public override void PreDraw(FrameState state)
        {
            string oStr = Name;
            string srtCurValue = System.Convert.ToString(CurrentValue);

            // The selected entry shows its value in angle brackets; the others show it after the
            // menu spacing.
            if (Selected)
            {
                oStr += MenuStringManager.StringProcess("<" + srtCurValue + ">");
            }else
            {
               
                oStr += MenuStringManager.StringProcess(Core.MenuGraphics.spacing + srtCurValue);
            }

            _entryText.SetText(oStr);
            base.PreDraw(state);
        }
    }

}
