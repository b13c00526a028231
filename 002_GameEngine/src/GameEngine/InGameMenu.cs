/*
 * A menu screen whose entering and exiting fades take zero seconds.
 */
namespace GameEngine
{
    public class InGameMenu : MenuScreen
    {
		  public InGameMenu()
            : base("InGameMenu")
        {
				timeEntering = 0.0f;
				timeExiting = 0.0f;
        }
    }
}
