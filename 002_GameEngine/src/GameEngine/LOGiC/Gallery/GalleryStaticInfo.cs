/*
 * Two static flags shared process-wide; both start false until code sets them.
 */
namespace GameEngine.LOGiC.Gallery
{
	public static class GalleryStaticInfo
	{
		public static bool isGalleryEmpty;
		public static bool ShowHud;
	}
}
