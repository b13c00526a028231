/*
 * Defines the Start menu screen; its Initiallize and Update only forward to MenuScreen, adding no
 * entries or behavior of their own.
 */
#region Using Statements
#endregion // Using Statements

namespace GameEngine
{
    public class StartMenu : MenuScreen
    {
        public StartMenu()
            : base("Start")
        {
        }

        public override void Initiallize()
        {
            base.Initiallize();
        }

        public override Xen.UpdateFrequency Update(Xen.UpdateState state)
        {
            return base.Update(state);
        }
    }
}
