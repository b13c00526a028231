using Xen;

namespace GameEngine
{
    /// <summary>
    /// Additional helper components to be registered into DrawManager, used to hold "helper" Singleton class to be
    /// registered into UpdateManager and ready to use
    /// </summary>
    public class Helpers : IInit, IUpdate, IPreDraw, IDraw, ICullable
    {
        /// <summary>
        /// One shared instance of each, reached through Core.Helpers.
        /// </summary>
        public Invoker Invoker;
        public Smoother Smoother;

        public Helpers()
        {
            Invoker = new Invoker();
            Smoother = new Smoother();
        }

        public void Initialise()
        {
        }

        public UpdateFrequency Update(UpdateState state)
        {
            // Only the Invoker is advanced here, requested at the full 60 Hz rate.
            Invoker.Update(state);
            return UpdateFrequency.FullUpdate60hz;
        }

        public void PreDraw(FrameState state)
        {
        }

        public void Draw(DrawState state)
        {
        }

        public bool CullTest(ICuller culler)
        {
            // Always passes culling, so updates are never skipped by the culler.
            return true;
        }
    }
}
