/*
 * Abstract menu entry built on MultipleValueEntry<T> whose OnSelect and Draw do nothing and whose
 * Update only defers to the base class, so subclasses supply anything selected or drawn.
 */
using Microsoft.Xna.Framework;
using Xen;

namespace GameEngine
{
    public abstract class MultipleTextEntry<T> : MultipleValueEntry<T>
    {
        public MultipleTextEntry( MenuScreen OwnerMenu_ )
            : base( OwnerMenu_ ) {}
        public MultipleTextEntry( MenuScreen OwnerMenu_, string Name_, Vector2 Position_ )
            : base( OwnerMenu_, Name_, Position_ ) {}

        public override void OnSelect()
        {
        }

        public override UpdateFrequency Update( UpdateState state )
        {
            return base.Update( state );
        }

        public override void Draw( DrawState state )
        {
        }
    }
}
