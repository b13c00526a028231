/*
 * Content reader that turns the stream into a LevelData, with each element read through
 * LevelElement_Reader.
 */
namespace SharedContent
{
	public class LevelData_Reader : Microsoft.Xna.Framework.Content.ContentTypeReader<LevelData>
	{
		protected override LevelData Read(Microsoft.Xna.Framework.Content.ContentReader input, LevelData existingInstance)
		{
			// Any existing instance passed in is dropped, so every load returns a new object.
			existingInstance = new LevelData();
			existingInstance.m_LevelElementList = input.ReadObject<System.Collections.Generic.List<LevelElement>>();
			return existingInstance;
		}
	}
}
