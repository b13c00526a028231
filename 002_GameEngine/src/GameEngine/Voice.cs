namespace GameEngine
{
	/// <summary>
	/// Generic <see cref="Voice">Voice</see>
	/// </summary>
	public class Voice
	{
	}
}
