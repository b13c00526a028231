/*
 * Rebuilds a LevelElement from compiled content by reading two strings and then a Vector3.
 */
namespace SharedContent
{
	public class LevelElement_Reader : Microsoft.Xna.Framework.Content.ContentTypeReader<LevelElement>
	{
		protected override LevelElement Read(Microsoft.Xna.Framework.Content.ContentReader input, LevelElement existingInstance)
		{
			existingInstance = new LevelElement();
			// The reads must follow the order in which the fields were written, or later values
			// are misread.
			existingInstance.m_ClasseName = input.ReadString();
			existingInstance.m_Name = input.ReadString();
			existingInstance.m_Position = input.ReadVector3();
			return existingInstance;
		}
	}
}
