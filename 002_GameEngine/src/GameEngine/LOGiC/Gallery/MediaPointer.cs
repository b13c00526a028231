using System;
using System.Linq;

namespace GameEngine.LOGiC.Gallery
{
    /// <summary>
    /// A window of size entries starting at offset in an outer list. current is the position inside
    /// it, and returned indices are absolute.
    /// </summary>
    public class MediaPointer
    {
        // NOTE: current get from 0 of element of the chip
        private int current;
        // NOTE: OFFSET GET FROM FIRST ELEMENT OF THE LIST
        // so MediaPointer is directly a reference of the list
        public int offset { get; protected set; }
        public int size;

        public int CumulativeOffset { get; private set; }

        // Constructor 
        // offset 0, and size is 1 is "one media file", -1 for offset, and size is 2, 0 offset and size is 2, both represent "two media file"
        public MediaPointer(int offset, int size)
        {
            this.CumulativeOffset = 0;
            this.SetPointers(offset, size);
        }

        public void DecrementOffset()
        {
            // offset never goes below zero; decrementing from 0 throws.
            if(offset <= 0)
            {
                throw new Exception("Offset is getting too decremented... please review your code!");
            }

            offset -= 1;
        }

        // allows pointer current to be referenced, add with its offset
        public int CurrentChipIdx
        {
            get
            {
                return this.offset + this.current;
            }
        }

        // allows calculating the idx of element in list that has been offseted, wrapping around the pointer's size
        // the chipOffset is to decide whether to previous a chip (-1) or get next a chip (+1)
        public int GetChipIdxWithOffset(int chipOffset)
        {
            // C# % keeps the sign of the left operand, so negative sums are shifted up by size.
            // Example: offset 10, size 4, current 0, chipOffset -1 gives 10 + 4 + (-1) = 13.
            if ((this.current + chipOffset) < 0)
            {
                return this.offset + this.size + (this.current + chipOffset) % this.size;
            }
            else
            {
                // size must be at least 1, or the modulo divides by zero.
                return this.offset + (this.current + chipOffset) % this.size;
            }
        }

        // Set the internal pointer, either for persist large chip management, or persis column chip management
        public void SetPointers(int newOffset, int newSize)
        {
            // The old position is folded into CumulativeOffset before current resets to 0.
            this.CumulativeOffset += this.current;
            this.offset = newOffset;
            this.size = newSize;
            this.current = 0;
        }

        // only called by the scroll manager user class, if a chip returns true, the chip.ResetPTransAcceleration should be called(by scroll mgr)
        public bool CheckForOverflowInCumulativeOffset()
        {
            // Keeps the running total bounded: 1003 becomes -997. The caller must then reset the
            // chip's acceleration.
            if (this.CumulativeOffset >= 1000)
            {
                this.CumulativeOffset -= 2000;
                return true;
            }

            return false;
        }

        public int Next()
        {
            // Past the last entry it wraps to the first.
            if ((this.current + 1) < this.size)
            {
                this.current++;
            }
            else
            {
                this.current = 0;
            }

            return this.offset + this.current;
        }

        public int Previous()
        {
            // From the first entry it wraps to the last.
            if (this.current == 0)
            {
                this.current = this.size - 1;
            }
            else
            {
                this.current--;
            }

            return this.offset + this.current;
        }
    }
}
