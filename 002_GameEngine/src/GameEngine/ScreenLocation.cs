/*
 * Names 25 screen spots as a five-by-five grid, row by row from Top to Bottom, each row running
 * Left to Right. The vertical and horizontal enums give the same five steps on one axis each.
 */
namespace GameEngine
{
    public enum ScreenLocation { TopLeft, TopLefter, TopCenter, TopRighter, TopRight,
                                UpperLeft, UpperLefter, UpperCenter, UpperRighter, UpperRight,
                                MiddleLeft, MiddleLefter, Middle, MiddleRighter, MiddleRight,
                                LowerLeft, LowerLefter, LowerCenter, LowerRighter, LoweRight,
                                BottomLeft, BottomLefter, BottomCenter, BottomRighter, BottomRight

    }

    public enum ScreenLocationVertical { Top, Near_Top, Center, Near_Bottom, Bottom }

    public enum ScreenLocationHorizontal { Left, Near_Left, Center, Near_Right, Right }
}
