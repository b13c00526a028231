using Microsoft.Xna.Framework;
using Xen;
using Microsoft.Xna.Framework.Input;

namespace GameEngine
{
    /// <summary>
    /// Menu entry for one colour channel, with values 0 to 255. Numpad digits typed while it is
    /// selected build a number, which is applied after a one-second pause. EntryColorG and
    /// EntryColorB only change which channel is written.
    /// </summary>
    class EntryColorR : MultipleValueEntry<int>
    {
        /// <summary>
        /// Starts at the timeout, so nothing counts as pending and the first digit begins a new
        /// number.
        /// </summary>
        protected float time = 1.0000f;
        protected int number = 0;
        public EntryColorR(Vector2 position)
            : base(AllMenus.OptionsMenu, "Red:", position)
        {
            //for each possible red color
            for(int i=0;i<256;i++)
                //add the value as an selectable option ("Value") to the list in the MultipleValueEntry class
                addValue(i);
        }

        /// <summary>
        /// The delayed apply fires only on the frame where time crosses one second. For example,
        /// typing 4 and 2 and then waiting one second writes 42.
        /// </summary>
        public override UpdateFrequency Update(UpdateState state)
        {

            //constant/number used to measure passed time until the
            //RGB color values are updated
            float textDisappearTimer = 1.0000f;

            //if the typing delay has just run out
            if (time < textDisappearTimer && time + state.DeltaTimeSeconds >= textDisappearTimer)
            {
                //apply the typed number to the color
                UpdateColorComponent();
            }

            //increment the time for the text to disappear (game time which is made in real time)
            time = time + state.DeltaTimeSeconds;

            //if selected and a number key was pressed change the number
            if (Selected && !(!state.KeyboardState.KeyState[Keys.NumPad0].OnPressed
                && !state.KeyboardState.KeyState[Keys.NumPad1].OnPressed
                && !state.KeyboardState.KeyState[Keys.NumPad2].OnPressed
                && !state.KeyboardState.KeyState[Keys.NumPad3].OnPressed
                && !state.KeyboardState.KeyState[Keys.NumPad4].OnPressed
                && !state.KeyboardState.KeyState[Keys.NumPad5].OnPressed
                && !state.KeyboardState.KeyState[Keys.NumPad6].OnPressed
                && !state.KeyboardState.KeyState[Keys.NumPad7].OnPressed
                && !state.KeyboardState.KeyState[Keys.NumPad8].OnPressed
                && !state.KeyboardState.KeyState[Keys.NumPad9].OnPressed))
            {
                //reset the number if time is too large
                if (time > textDisappearTimer) number = 0;

                //update the time delay
                time = 0;

                //shift the number left since we're adding a new number at the end
                number = number * 10;

                //add the number that was selected
                int add = 0;
                // NumPad0 matches none of these checks, so add stays 0 and the number is only
                // shifted.
                if (state.KeyboardState.KeyState[Keys.NumPad1].OnPressed) add = 1;
                if (state.KeyboardState.KeyState[Keys.NumPad2].OnPressed) add = 2;
                if (state.KeyboardState.KeyState[Keys.NumPad3].OnPressed) add = 3;
                if (state.KeyboardState.KeyState[Keys.NumPad4].OnPressed) add = 4;
                if (state.KeyboardState.KeyState[Keys.NumPad5].OnPressed) add = 5;
                if (state.KeyboardState.KeyState[Keys.NumPad6].OnPressed) add = 6;
                if (state.KeyboardState.KeyState[Keys.NumPad7].OnPressed) add = 7;
                if (state.KeyboardState.KeyState[Keys.NumPad8].OnPressed) add = 8;
                if (state.KeyboardState.KeyState[Keys.NumPad9].OnPressed) add = 9;
                // Digits build up in decimal: 4 then 2 gives 42. A third digit 7 gives 427, which
                // the clamp below cuts to 255.
                number = number + add;

                //make sure the pressed numbers do make sense
                if (number > 255) number = 255;

                //update number
                ValueIndex = number;

                //a three digit number is complete, so end the typing delay
                if (number > 99)
                {
                    // Setting time to the timeout stops the crossing check from firing again. The
                    // next frame pushes time past the timeout, so the next digit starts a new
                    // number.
                    time = textDisappearTimer;

                    //change the R value yourself since the other elements need to wait
                    //until text disappear time is up
                    UpdateColorComponent();
                }
            }

            return base.Update(state);
        }

        //this function will be overridden by R, G, and B changes
        public virtual void UpdateColorComponent()
        {
            //get the color
            Color realColor = Core.GraphicsEngine.ColorTheme.FancyBackColor;

            //update the color
            realColor = new Color(number, 
                (int)realColor.G,
                (int)realColor.B,
                (int)realColor.A);

            //set the color
            Core.GraphicsEngine.ColorTheme.FancyBackColor = realColor;
        }
    }
    /// <summary>
    /// The base constructor still fills the values 0 to 255. Only the channel written to
    /// FancyBackColor changes.
    /// </summary>
    class EntryColorG : EntryColorR
    {
        public EntryColorG(Vector2 position)
            : base(position)
        {
            // Overwrites the label set by the base constructor.
            Name = "Green";
        }
        public override void UpdateColorComponent()
        {
            //get the color
            Color realColor = Core.GraphicsEngine.ColorTheme.FancyBackColor;

            //update the color
            realColor = new Color((int)realColor.R, number,
                (int)realColor.B,
                (int)realColor.A);

            //set the color
            Core.GraphicsEngine.ColorTheme.FancyBackColor = realColor;
        }

    }
    class EntryColorB : EntryColorR
    {
        public EntryColorB(Vector2 position)
            : base(position)
        {
            Name = "Blue";
        }
        public override void UpdateColorComponent()
        {
            //get the color
            Color realColor = Core.GraphicsEngine.ColorTheme.FancyBackColor;

            //update the color
            realColor = new Color((int)realColor.R, 
                (int)realColor.G,
                number,
                (int)realColor.A);

            //set the color
            Core.GraphicsEngine.ColorTheme.FancyBackColor = realColor;
        }
    }
}
