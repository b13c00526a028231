/*
 * Declares the three face kinds: Static, Video and Scene.
 */
namespace GameEngine
{
	public enum FaceType { Static, Video, Scene }
}
