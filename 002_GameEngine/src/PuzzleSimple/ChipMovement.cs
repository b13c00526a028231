/*
 * Records one puzzle move: which chip moved and in which direction.
 */
namespace PuzzleSimple 
{
    public class ChipMovement
    {
        public int chipId;
        public DirectionEnum direction;

        public ChipMovement(int chipId_, DirectionEnum direction_)
        {
            chipId = chipId_;
            direction = direction_;
        }
    }
}
