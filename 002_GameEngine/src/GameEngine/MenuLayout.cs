/*
 * Base for menu layouts: every engine hook is an empty virtual, so subclasses override only what
 * they use. Entries get slot numbers from getNewEntryPositionIndex, and each layout config change
 * resets the counter so slots are handed out from 0 again.
 */
using Microsoft.Xna.Framework;

using Xen;

namespace GameEngine
{
    public abstract class MenuLayout : IUpdate, IDraw, ICullable, IContentOwner, IInit
    {
        protected int newEntryPositionIndex = 0;

        public MenuLayout()
        { }

        public virtual void Enable() { }

        public virtual void Disable() { }

        public virtual void Initialise() { }

        public virtual void LoadContent(ContentState state) { }

        public virtual void UnloadContent(ContentRegister content, DrawState state) { }

        public virtual UpdateFrequency Update(UpdateState state)
        {
            return UpdateFrequency.FullUpdate60hz;
        }

        public virtual void Draw(DrawState state)
        { }

        public virtual void PreDraw(FrameState state)
        { }

        public virtual bool CullTest(ICuller culler)
        {
            // Layouts are never culled unless a subclass overrides this.
            return true;
        }

        public abstract Vector2 getEntryPosition(int positionIndex_);

        public int getNewEntryPositionIndex()
        {
            // Returns the current slot, then advances: the first call gives 0, the next gives 1.
            return newEntryPositionIndex++;
        }

        public virtual void updateEntryStyle(MenuEntry menuEntry_)
        { }

        public virtual void setNextLayoutConfig()
        {
            newEntryPositionIndex = 0;
        }

        public virtual void setRandomLayoutConfig()
        {
            newEntryPositionIndex = 0;
        }

        public virtual void setIndexedLayoutConfig(int configIndex)
        {
            newEntryPositionIndex = 0;
        }
        
    }
}
