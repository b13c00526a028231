/*
 * Eight announcement kinds, covering music, images, stats and misc placements.
 */
namespace GameEngine.GlobalComponents
{
    public enum AnnounceType { Music, MusicWithComments, Image, Stats, 
								MiscCenterLeft, MiscBottomLeft, ImageAndScore, 
								Misc
    }
}
