/*
 * Holds the settings for one match. The constructor sets a simple puzzle, static faces, random
 * theme, normal difficulty, ForcedMediaID 0 and no gallery play. SelectedNetworkType keeps its
 * type default, and RestartMediaIdList stays null until assigned.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GameEngine
{
    public class MatchConfiguration
    {
        public PuzzleType puzzleType;
        public FaceType faceType;
        public MediaTheme puzzleTheme;
        public Dificulty dificulty;
        public UInt32 ForcedMediaID;
        public bool PlayFromGallery;
        public NetworkType SelectedNetworkType;
        public List<UInt32> RestartMediaIdList;

        public MatchConfiguration()
        {
            puzzleType = PuzzleType.Simple;
            faceType = FaceType.Static;
            puzzleTheme = MediaTheme.Random;
            dificulty = Dificulty.Normal;
            ForcedMediaID = 0;
            PlayFromGallery = false;
        }
    }    
}
