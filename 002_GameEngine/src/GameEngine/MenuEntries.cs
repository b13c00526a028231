/*
 * Defines the option-menu entries: two abstract slider bases plus small concrete entries that set
 * a label, value texts or a value list, and a few that push a change live. A continuous slider
 * keeps a float rounded to tenths and clamped to Min–Max, moves it by Step on left and right, and
 * shows it as tenths times ten, with arrows marking the directions it can still move. A
 * multiple-value slider steps an index through its list without wrapping. Gamma, brightness and
 * music volume apply each change immediately, while the options menu reads the other values when
 * the player accepts.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Media;
using Xen;


namespace GameEngine
{


    public abstract class ContinuousSliderEntry : MenuEntry //kept from template
    {
        /// <summary>
        /// Value always stays a multiple of 0.1 inside [Min, Max]; PreDraw reads the backing field
        /// directly.
        /// </summary>
        public float Value
        {
            get { return value; }
            // Rounds to tenths and then clamps, for example 0.37 becomes 3.7, then 4, then 0.4,
            // and 1.1 with Max 1 becomes 1. Math.Round rounds halves to even, so 0.25 becomes 0.2,
            // and a Step below 0.05 is rounded away, leaving Value unchanged on left or right.
            set
            {
                //round to number with only one decimal place
                float v = 0.1f * (float)Math.Round((double)(value*10));
                //clamp and store
                this.value = MyMathHelper.Clamp(v, Min, Max);
            }
        }

        /// <summary>
        /// The defaults give a 0 to 1 range in eleven tenth steps.
        /// </summary>
        public float Min = 0, Max = 1, Step = 0.1f;
        private float value = 0;
        
        //C#3 version
        public ContinuousSliderEntry(MenuScreen OwnerMenu_) : base(OwnerMenu_)
        { }

        public ContinuousSliderEntry(MenuScreen OwnerMenu_, string Name_, Vector2 Position_) : base(OwnerMenu_, Name_, Position_)
        { }

        /// <summary>
        /// Min and Max are set before Value so the initial value is clamped to the new range
        /// instead of the default 0 to 1.
        /// </summary>
        public ContinuousSliderEntry(MenuScreen OwnerMenu_, string Name_, Vector2 Position_, float Min_, float Max_, float Value_, float Step_) :base(OwnerMenu_, Name_, Position_)
        {
            Min = Min_;
            Max = Max_;
            Value = Value_;
            Step = Step_;
        }

        /// <summary>
        /// Selecting does nothing; only left and right change a slider.
        /// </summary>
        public override void OnSelect()        {     }

        public override void OnRight()
        {
            // Goes through the property so the result is re-rounded and clamped: 0.9 plus 0.1
            // gives 1.0, and a further press stays at Max.
            Value += Step;
            base.OnRight();
        }
        public override void OnLeft()
        {
            Value -= Step;
            base.OnLeft();
        }

        public override void PreDraw(FrameState state)
        {
            // Rebuilt every frame. Selected with Min 0, Max 1 and value 0.5 it reads "Name<5>"; at
            // 0 the left arrow is replaced by the spacing, giving a "0>" ending. Unselected, it
            // shows the name, the spacing and the number with no arrows.
            string t = Name;

            if (Selected)
            {
                if (value > Min)
                {
                    t = t + "<";
                }
                else
                {
                    t = t + Core.MenuGraphics.spacing;
                }
                t = t + (Math.Round(value, 1) * 10.0).ToString();
                
                if (value < Max)
                {
                    t = t + ">";
                }
            }
            else
            {
                t = t + Core.MenuGraphics.spacing + (Math.Round(value, 1) * 10.0).ToString();
            }
            _entryText.SetText(t);
            base.PreDraw(state);
        }
    }

    class EntryGamma : ContinuousSliderEntry
    {
        public EntryGamma(Vector2 position) : base(AllMenus.OptionsMenu, "Gamma:", position)
        {}

        public override void OnLeft()
        {
            base.OnLeft();
            // Applied after the base step so the engine receives the rounded, clamped value.
            SetCurrentGamma();
        }

        public override void OnRight()
        {
            base.OnRight();
            SetCurrentGamma();
        }

        private void SetCurrentGamma()
        {
            // Maps the value to 0..1 relative to the slider range; with the default Min 0 and Max
            // 1 the gamma equals Value, for example 0.3.
            var targetValue = (Value - Min) / (Max - Min);
            Core.GraphicsEngine.Gamma = targetValue;
        }
    }

    class EntryBrightness : ContinuousSliderEntry
    {
        public EntryBrightness(Vector2 position) : base(AllMenus.OptionsMenu, "Brightness:", position)
        { }

        public override void OnLeft()
        {
            base.OnLeft();
            SetCurrentBrightness();
        }

        public override void OnRight()
        {
            base.OnRight();
            SetCurrentBrightness();
        }

        private void SetCurrentBrightness()
        {
            var targetValue = (Value - Min) / (Max - Min);
            // Same 0..1 mapping as gamma, applied only when left or right is pressed.
            Core.GraphicsEngine.Brightness = targetValue;
        }
    }

    class EntryMusicVolume : ContinuousSliderEntry
    {
        public EntryMusicVolume(Vector2 position)
            : base(AllMenus.OptionsMenu, "Music:", position)
        { }
        public override void OnRight()
        {
            // Captured before stepping so the check below can tell that the volume was raised from
            // zero.
            float oldValue = Value; 
            base.OnRight();
            Core.MusicEngine.MusicVolume = Value;
            //If the sound was muted we want the user to hear the song that change.
            //This announce will only play if the user doesn't pass the playlist really quickly
            //If user is already using player music we want to notify also otherwise if he wants to change song he
            //cant hear.
            //The Volume 0 check was introduced because we dont expect MediaPlayer Volume to be mutead when playing some other music.
            if (oldValue == 0.0f && Core.MusicEngine.PauseTime > 3.0f && MediaPlayer.GameHasControl)
                Core.MusicEngine.AnnouceSongChanged(true);
        }


        public override void OnLeft()
        {
            base.OnLeft();
            // Lowering never triggers the song announce, even when it reaches zero.
            Core.MusicEngine.MusicVolume = Value;
        }
    }

    class EntryMusicShuffle : BooleanEntry
    {
        public EntryMusicShuffle(Vector2 position)
            : base(AllMenus.OptionsMenu, "Shuffle:", position)
        {
            ValueTrueText = "Yes";
            ValueFalseText = "No";
        }
    }

    public abstract class MultipleValueSliderEntry<T> : MultipleValueEntry<T>//kept from template
    {

        //C#3 version
        public MultipleValueSliderEntry(MenuScreen OwnerMenu_)
            : base(OwnerMenu_)
        { }


        public MultipleValueSliderEntry(MenuScreen OwnerMenu_, string Name_, Vector2 Position_) : base(OwnerMenu_, Name_, Position_)
        { }

        public override void OnSelect() { }
        public override void OnRight()
        {
            // With zero or one value there is nothing to step through, so the index is left
            // untouched.
            if (ValueList.Count < 2)
                return;

            ValueIndex++;

            // Clamped rather than wrapped, so pressing right on the last value keeps it selected;
            // the base OnRight is not called.
            if (ValueIndex >= ValueList.Count)
                ValueIndex = ValueList.Count-1;
        }
        public override void OnLeft()
        {
            if (ValueList.Count < 2)
                return;

            ValueIndex--;

            // Likewise clamped at the first value rather than wrapping to the end.
            if (ValueIndex < 0)
                ValueIndex = 0;
        }
    }

    class EntryMusicMode : MultipleValueSliderEntry<string>
    {
        public EntryMusicMode(Vector2 position)
            : base(AllMenus.OptionsMenu,"Mode:", position)
        {
            // The options menu casts this index straight to PlayMode, so this order has to match
            // that enum: 0 Shuffle, 1 Sequential, 2 Repeat One.
            addValue("Shuffle");
            addValue("Sequential");
            addValue("Repeat One");
        }
    }

    class EntryEffectsVolume : ContinuousSliderEntry
    {
        public EntryEffectsVolume(Vector2 position)
            : base(AllMenus.OptionsMenu, "Effects:", position)
        { }
    }

     class EntryVoiceVolume : ContinuousSliderEntry
     {
         public EntryVoiceVolume(Vector2 position)
             : base(AllMenus.OptionsMenu, "Voice:", position)
         { }
     }

    class EntrySensibility : MultipleValueSliderEntry<int>
    {
        public EntrySensibility(Vector2 position)
            :base(AllMenus.OptionsMenu, "Controller Sensibility:", position)
        {
            // Values 1 to 5 sit at indexes 0 to 4.
            for (int i = 1; i <= 5; i++)
                addValue(i);
        }
    }


    class EntryShowProgress : BooleanEntry
    {
        public EntryShowProgress(Vector2 position)
            : base(AllMenus.OptionsMenu, "Progress:" , position)
    {
        ValueTrueText = "Show";
        ValueFalseText = "Hide";
    }
    }

    class EntryShowTime : BooleanEntry
    {
        public EntryShowTime(Vector2 position)
            : base(AllMenus.OptionsMenu, "Time:" , position)
        {
            ValueTrueText = "Show";
            ValueFalseText = "Hide";
        }
    }

    class EntryShowMoves : BooleanEntry
    {
        public EntryShowMoves(Vector2 position)
            : base(AllMenus.OptionsMenu, "Moves:", position)
        {
            ValueTrueText = "Show";
            ValueFalseText = "Hide";
        }
    }

    class EntryShowButtons : BooleanEntry
    {
        public EntryShowButtons(Vector2 position)
            : base(AllMenus.OptionsMenu, "Buttons:" , position)
        {
            ValueTrueText = "Show";
            ValueFalseText = "Hide";
        }
    }

    class EntryPlaylist : MultipleValueSliderEntry<string>
    {
        public EntryPlaylist(Vector2 position) : base(AllMenus.OptionsMenu, "Default Playlist:\n", position)
        {}

        /// <summary>
        /// Useful when user is creating playlists.
        /// </summary>
        public void UpdatePlaylists()
        {
            // Rebuilds the list from scratch each call, in the order the music engine returns the
            // titles.
            clearValues();
            List<string> titles = Core.MusicEngine.GetPlaylistTitles();
            foreach (string title in titles)
            {
                addValue(title);
            }
        }

        /// <summary>
        /// At the last playlist these overrides return before reaching the base, so ValueIndex is
        /// not reassigned at either end.
        /// </summary>
        public override void OnRight()
        {
            //We dont want the playlist names to get behind the cursor. That would inibit the change of option.
            if (ValueIndex == ValueList.Count - 1) return;
            base.OnRight();
        }

        public override void OnLeft()
        {
            if (ValueIndex == 0) return;
            base.OnLeft();
        }
    }


    class EntryShowMusicAnnounce : BooleanEntry
    {
        public EntryShowMusicAnnounce(Vector2 position) : base(AllMenus.OptionsMenu, "Song Changed:", position)
        {
            ValueTrueText = "Show";
            ValueFalseText = "Hide";
        }
    }

    class EntryShowPlaylistAnnounce : BooleanEntry
    {
        public EntryShowPlaylistAnnounce(Vector2 position)
            : base(AllMenus.OptionsMenu, "Playlist Changed:" , position)
        {
            ValueTrueText = "Show";
            ValueFalseText = "Hide";
        }
    }

    class EntryFontSize : MultipleValueSliderEntry<string>
    {
        public EntryFontSize(Vector2 position)
            : base(AllMenus.OptionsMenu, "Font:" , position)
        {          
            addValue("small");
            addValue("medium");
            addValue("large");
        }

        /// <summary>
        /// Same end-of-list guard as the playlist entry, applied to the three font sizes.
        /// </summary>
        public override void OnRight()
        {
            //We dont want the font names to get behind the cursor. That would inibit the change of option.
            if (ValueIndex == ValueList.Count - 1) return;
            base.OnRight();
        }

        public override void OnLeft()
        {
            if (ValueIndex == 0) return;
            base.OnLeft();
        }
    }

    class EntryResetTutorials : BooleanEntry
    {
        public EntryResetTutorials(Vector2 position) : base(AllMenus.OptionsMenu, "Reset Tutorials:", position)
        {
            ValueTrueText = "Yes";
            ValueFalseText = "No";
            // Starts at No so tutorials are reset only when the player turns it on; the options
            // menu also sets it back to false every time it is entered.
            Value = false;
        }
    }

    class EntryShowControlerLayout : MenuEntry
    {
        public EntryShowControlerLayout(Vector2 Position) : base(AllMenus.OptionsMenu, "Show controls",  Position)
        {}

        public override void OnSelect()
        {
            // Opens the layout menu on top of the options menu for the same player instead of
            // replacing it.
            Core.MenuManager.AddOnTop(AllMenus.ControllerLayoutMenu, OwnerMenu.activePlayer);
            base.OnSelect();
        }
    }

    class EntrySelectDevice : MenuEntry
    {
        public EntrySelectDevice(Vector2 position) : base(AllMenus.OptionsMenu, "Select Device", position)
        { }

        public override void OnSelect() {
            // A shared device is requested only when none is in use; otherwise selecting does
            // nothing beyond the base.
            if(Core.StorageManager.NotUsingStorageDevice)
                Core.StorageManager.CreateSharedDevice();
            base.OnSelect();
        }
    }
}
