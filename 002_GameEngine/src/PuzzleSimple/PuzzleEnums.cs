// direction enum used by puzzles
namespace PuzzleSimple
{
    /// <summary>
    /// None is 0, so an unassigned direction reads as None.
    /// </summary>
    public enum DirectionEnum { None, Up, Down, Right, Left }

    // state for the grid
    public enum GridState { Start, Scramble, Play, Peek, ViewSolution, Complete, Finish }
}
