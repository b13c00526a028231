namespace GameEngine
{
    public enum ScreenLocation { TopLeft, TopLefter, TopCenter, TopRighter, TopRight,
                                UpperLeft, UpperLefter, UpperCenter, UpperRighter, UpperRight,
                                MiddleLeft, MiddleLefter, Middle, MiddleRighter, MiddleRight,
                                LowerLeft, LowerLefter, LowerCenter, LowerRighter, LoweRight,
                                BottomLeft, BottomLefter, BottomCenter, BottomRighter, BottomRight

    }
}
