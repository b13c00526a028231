/*
 * Scrolling credits screen built on MenuScreen. CreateEntries lays out every line once, stacking
 * them at decreasing Y from 0.65 through AddEntry, and keeps the line that later shows the active
 * player's gamer tag. Entering shifts the whole list so the first line is back at 0.65. Each
 * Update then raises every entry's Y, wraps entries past 7.7 back to -0.1 and fades them near the
 * edges through ModulateAlpha. Entries only draw while their Y lies between -0.1 and 1.0, and Up,
 * Down and Accept are ignored, so the screen just rolls. CreateEntries must have run before
 * Entering, since ResetEntries reads EntryList[0] and _entryPlayerThanks.
 */
using Microsoft.Xna.Framework;
using Xen;

namespace GameEngine
{
    //-------------------------------------------------------------------------
    public class CreditsMenu : MenuScreen
    {
        /// <summary>
        /// Blank placeholder line in the thanks block; ResetEntries writes "and " plus the active
        /// player's gamer tag into it and leaves it unchanged when there is no active player.
        /// </summary>
        private EntryCreditsInfo _entryPlayerThanks;
        /// <summary>
        /// Y of the next entry AddEntry places; each call moves it down by the space that entry
        /// takes. The 0.75 start is replaced by 0.65 in CreateEntries and ResetEntries.
        /// </summary>
        float _baseY = 0.75f;

        public CreditsMenu() : base("Credits")
        {
        }

        public override void Initiallize()
        {
            base.Initiallize();
        }

        public void CreateEntries()
        {
            // Layout restarts at 0.65, so calling CreateEntries again rebuilds the same positions
            // after the list is cleared.
            this._baseY = 0.65f;

            this.EntryList.Clear();

            // A blank first entry with 4 extra lines pushes the next text 0.3 below the start:
            // 0.65 - 0.06 * 5 = 0.35.
            this.AddEntry(@"    ", 4, false);
            this.AddEntry(@"a game by:", 0, false);
            this.AddEntry(@"    Alex Porter", 0, false);
            this.AddEntry(@"    Sam Turner", 2, false);

            this.AddEntry(@"please leave feedback at", 0, false);
            this.AddEntry(@"puzzled@lanternstudio.example", 2, false);

            this.AddEntry(@"developed with XNA", 0, false);
            this.AddEntry(@"(creators.xna.com)", 2, false);

            this.AddEntry(@"this game includes code", 0, false);
            this.AddEntry(@"from following software", 1, false);

            this.AddEntry(@"Xen Graphics API for XNA",0, false);
            this.AddEntry(@"(xen.codeplex.com)", 1, false);

            this.AddEntry(@"EasyStorage",0, false);
            this.AddEntry(@"(easystorage.codeplex.com)", 2, false);

            this.AddEntry(@"music:", 1, false);

            this.AddEntry(@"""Border Blaster""", 0, false);
            this.AddEntry(@"""Don't Close Your Eyes""", 0, false);
            this.AddEntry(@"""I'm Letting Go""", 0, false);
            this.AddEntry(@"""Memorized""", 0, false);
            this.AddEntry(@"""Shadows In The Moonlight""", 0, false);
            this.AddEntry(@"""She Dreams In Blue""", 0, false);
            this.AddEntry(@"""The Parade""", 0, false);
            this.AddEntry(@"""Under The Stairs""", 0, false);
            this.AddEntry(@"""Motionless Land""", 0, false);
            this.AddEntry(@"(Instrumental Versions)", 0, false);
            this.AddEntry(@"© 2012 Tom Harper", 0, false);
            this.AddEntry(@"Creative Commons BY 3.0", 0, false);
            this.AddEntry(@"(tomharper.example)", 1, false);

            this.AddEntry(@"""La Plage De Blane-Est""", 0, false);
            this.AddEntry(@"""Les Bottes En Caoutchouc""", 0, false);
            this.AddEntry(@"""Les Jeux De Plage""", 0, false);
            this.AddEntry(@"""Miss Is A Sea Fish""", 0, false);
            this.AddEntry(@"""Sans Histoire""", 0, false);
            this.AddEntry(@"""Jardin D'Enfants +""", 0, false);
            this.AddEntry(@"""Jours De Pluie""", 0, false);
            this.AddEntry(@"""La Dentelière""", 0, false);
            this.AddEntry(@"""Les Aléas""", 0, false);
            this.AddEntry(@"""Prélude""", 0, false);
            this.AddEntry(@"""Valsade""", 0, false);
            this.AddEntry(@"© 2012 Mira", 0, false);
            this.AddEntry(@"Free Art License", 0, false);
            this.AddEntry(@"(With Permission)", 0, false);
            this.AddEntry(@"(mira-music.example)", 2, false);

            this.AddEntry(@"puzzle images belong", 0, false);
            this.AddEntry(@"to respective authors", 0, false);
            this.AddEntry(@"all licensed under", 0, false);
            this.AddEntry(@"Creative Commons BY 2.0", 0, false);
            this.AddEntry(@"(www.creativecommons.org)", 1, false);

            this.AddEntry(@"© 2012 Paul K.", 0, false);
            this.AddEntry(@"(flickr.com/paulk-photos)", 1, false);
            this.AddEntry(@"© 2012 Erik Lund", 0, false);
            this.AddEntry(@"(flickr.com/eriklund)", 1, false);
            this.AddEntry(@"© 2012 Ivan Marek", 0, false);
            this.AddEntry(@"(flickr.com/ivan-photo)", 1, false);
            this.AddEntry(@"© 2012 Ana et Lia", 0, false);
            this.AddEntry(@"(a kind contribution)", 1, false);
            this.AddEntry(@"© 2012 Otto Brandt", 0, false);
            this.AddEntry(@"(flickr.com/ottobrandt)", 2, false);

            this.AddEntry(@"Press Start (sfx)", 0, false);
            this.AddEntry(@"© 2012 Ryan Cole", 0, false);
            this.AddEntry(@"(www.ryancole.example)", 1, false);

            this.AddEntry(@"Puzzle Complete (sfx)", 0, false);
            this.AddEntry(@"derived from work by", 0, false);
            this.AddEntry(@"BLASTWAVE FX", 0, false);
            this.AddEntry(@"(www.blastwavefx.com)", 1, false);

            this.AddEntry(@"Fjord One (font)", 0, false);
            this.AddEntry(@"© 2011 by Sorkin Type Co", 0, false);
            this.AddEntry(@"(fontsquirrel.com/fonts/fjord)", 1, false);

            this.AddEntry(@"SpriteFont (tool)", 0, false);
            this.AddEntry(@"by nubik.com", 1, false);

            this.AddEntry(@"Puzzled logo", 0, false);
            this.AddEntry(@"Lantern Studio logo", 0, false);
            this.AddEntry(@"kindly created by", 0, false);
            this.AddEntry(@"Vera Lima", 2, false);

            this.AddEntry(@"special thanks:", 1, false);
            this.AddEntry(@"Family and Friends", 1, false);
            // Kept so ResetEntries can put the player's gamer tag on this line.
            this._entryPlayerThanks = this.AddEntry(@"  ", 1, false);

            // This blank line with 5 extra lines leaves 0.06 * 6 = 0.36 of space before the last
            // two lines.
            this.AddEntry(@" ", 5, false);
            this.AddEntry(@"© 2012 Lantern Studio", 0, false);
            this.AddEntry(@"www.lanternstudio.example", 0, false);
        }

        /// <summary>
        /// Places one credits line at the current _baseY and then lowers _baseY by 0.06 for every
        /// line taken, where extraLines adds blank lines after this entry; with extraLines 2 at
        /// _baseY 0.29 this entry sits at 0.29 and the next at 0.11. X is 0.072 on low resolution
        /// and 0.070 otherwise. frameVisible sets the frame's visibility after the EntryCreditsInfo
        /// constructor has hidden it.
        /// </summary>
        private EntryCreditsInfo AddEntry(string text, float extraLines, bool frameVisible)
        {
            Vector2 vec = Core.GraphicsEngine.IsLowResolution ? new Vector2(0.072f, 0.75f) : new Vector2(0.070f, 0.75f);

            vec.Y = _baseY;
            _baseY -= 0.06f * (1f + extraLines);

            var entry = new EntryCreditsInfo(vec, text);
            entry._entryText.SetText(text);
            entry._entryFrame.IsVisible = frameVisible;

            EntryList.Add(entry);
            return entry;
        }

        public override void Entering(PlayerInformation player_)
        {
            // Positions are reset before base.Entering, so the roll starts again from the first
            // line every time the menu is entered.
            this.ResetEntries();
            base.Entering(player_);
        }

        /// <summary>
        /// Moves all entries by one common offset so the first entry sits at 0.65 again while the
        /// gaps between entries stay as they are; a first entry at 3.2 gives an offset of -2.55,
        /// which is added to every Y.
        /// </summary>
        private void ResetEntries()
        {
            if (Core.MenuManager.ActivePlayer != null)
            {
                _entryPlayerThanks._entryText.SetText("and " + Core.MenuManager.ActivePlayer.GamerTag);
            }
            this._baseY = 0.65f;
            var entry = (EntryCreditsInfo)this.EntryList[0];
            float firstEntryY = entry.Position.Y;

            float offset = this._baseY - firstEntryY;

            foreach (MenuEntry menuEntry in this.EntryList)
                menuEntry.Position.Y += offset;
        }

        /// <summary>
        /// Navigation and accept do nothing, so no entry can be selected or activated here.
        /// </summary>
        public override void Up(PlayerInformation player) { }

        public override void Down(PlayerInformation palyer) { }

        public override void Accept(PlayerInformation player) { }

        public override UpdateFrequency Update(UpdateState state)
        {
            // Each update moves every entry 0.0005 higher in Y, so crossing the visible band from
            // -0.1 to 1.0 takes 1.1 / 0.0005 = 2200 updates.
            float speedY = 0.00050f;

            foreach (MenuEntry menuEntry in this.EntryList)
            {
                menuEntry.UseAutoPositioning = false;
                menuEntry.Position.Y += speedY;
                
                // An entry past 7.7 jumps back to -0.1, a drop of 7.8. Since every entry moves at
                // the same speed and jumps by the same amount, wrapped entries keep their spacing
                // and the credits repeat.
                if (menuEntry.Position.Y > 7.7f)
                    menuEntry.Position.Y = -0.1f;

                // Alpha is recomputed after the move, so the fading follows the new position.
                this.ModulateAlpha(menuEntry);
            }
            return base.Update(state);
        }

        /// <summary>
        /// Computes a fade factor from how far the entry's text reaches into the edge bands and
        /// stores 1 minus it in _colorAlphaModulator. The text size is divided by the screen size
        /// so it is in the same screen-fraction units as Position.
        /// </summary>
        private void ModulateAlpha(MenuEntry menuEntry)
        {
            float topLimitGradient = 1.8f;
            float bottomLimitGradient = 0.28f;

            float rightLimitGradient = 0.97f;
            float leftLimitGradient = 0.03f;

            float offflimits = 0.0f;

            float alphaMod = 1f;

            Vector2 size = menuEntry._entryText.Size / Core.GraphicsEngine.ScreenSize;

            float top_ = menuEntry.Position.Y + size.Y;
            float bottom_ = menuEntry.Position.Y;
            float right_ = menuEntry.Position.X;
            float left_ = menuEntry.Position.X + size.X;

            if (top_ > topLimitGradient
                || bottom_ < bottomLimitGradient
                || right_ < bottomLimitGradient
                || left_ > topLimitGradient)
            {

                // Each edge term is the distance past its threshold divided by the band width, and
                // the largest term wins. For the bottom, bottom_ 0.14 gives (0.28 - 0.14) / 0.28 =
                // 0.5 and an alpha of 0.5, while bottom_ at or below 0 gives 1 and full
                // transparency.
                float amount = MathHelper.Max
                    (
                        MathHelper.Max
                        (
                            MathHelper.Max(0f, top_ - (topLimitGradient + (offflimits))) / (1f - (topLimitGradient + offflimits)), // Top
                            MathHelper.Max(0f, (bottomLimitGradient - offflimits) - bottom_) / (bottomLimitGradient - offflimits) // Bottom
                        ),
                        MathHelper.Max
                        (
                            MathHelper.Max(0f, left_ - (rightLimitGradient)) / (1f - (rightLimitGradient)), // Right
                            MathHelper.Max(0f, (leftLimitGradient) - right_) / (leftLimitGradient) // Left
                        )
                    );
                // Clamped so an entry far past an edge stays fully transparent instead of
                // producing a negative alpha.
                amount = MathHelper.Clamp(amount, 0f, 1f);

                alphaMod = 1f - amount;
            }
            menuEntry._colorAlphaModulator = alphaMod;
        }
    }

    //--------------------------------------------------------------------------------------
    // EntryCreditsTitle
    //--------------------------------------------------------------------------------------
    class EntryCreditsTitle : MenuEntry
    {
        public EntryCreditsTitle(Vector2 Position, string Info)
            : base(AllMenus.CreditsMenu, Info, Position)
        {
        }
    }

    //--------------------------------------------------------------------------------------
    // EntryCreditsInfo
    //--------------------------------------------------------------------------------------
    class EntryCreditsInfo : MenuEntry
    {
        /// <summary>
        /// Credits line that hides its frame and uses the default color for the disabled and
        /// selected states, so every line looks the same whatever the menu state.
        /// </summary>
        public EntryCreditsInfo(Vector2 Position, string Info)
            : base(AllMenus.CreditsMenu, Info, Position)
        {
            _entryFrame.IsVisible = false;

            DisabledColor = DefaultColor;
            SelectedColor = DefaultColor;
        }

        public override void Draw(DrawState state)
        {
            // Lines outside the Y range -0.1 to 1.0 are skipped, so only the lines currently in
            // view are drawn.
            if ((Position.Y < -0.1f || Position.Y > 1.0f))
                return;

            base.Draw(state);
        }
    }
}
