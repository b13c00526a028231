/*
 * Keeps one shared instance of each menu screen in public static fields, so code switches menus by
 * referring to an AllMenus field instead of building a new menu. The instances are created by the
 * field initializers the first time the class is touched. Initiallize then runs each menu's own
 * Initiallize in a fixed, grouped order: start, main and blank; play and load; in-game, pause and
 * post-game; options and controller layout; achievements, statistics and credits; rematch and
 * network; sign-in, music and unlock.
 */
using GameEngine;

namespace GameEngine
{
    public static class AllMenus
    {
        //This structure created to quickly switch menus & players menus to individually named menus for instance a single player menu or a local multiplayer menu

        public static StartMenu StartMenu = new StartMenu();
        /// <summary>
        /// These fields are public and not readonly, so any code can replace an instance, and later
        /// readers see the replacement.
        /// </summary>
        public static MainMenu MainMenu = new MainMenu();
        public static MenuBlank BlankMenu = new MenuBlank();

        public static PlayMenu PlayMenu = new PlayMenu();
        public static LoadMenu LoadMenu = new LoadMenu();

        public static InGameMenu InGameMenu = new InGameMenu();
        public static PauseMenu PauseMenu = new PauseMenu();
        public static PostGameMenu PostGameMenu = new PostGameMenu();

        public static OptionsMenu OptionsMenu = new OptionsMenu();
        public static ControllerLayoutMenu ControllerLayoutMenu = new ControllerLayoutMenu();

        public static AchievementsMenu AchievementsMenu = new AchievementsMenu();
        public static StatisticsMenu StatisticsMenu = new StatisticsMenu();
        public static StatsAchievementsMenu StatsAchievementsMenu = new StatsAchievementsMenu();
        public static CreditsMenu CreditsMenu = new CreditsMenu();

        public static LevelMenu LevelMenu = new LevelMenu();

        public static ReMatchMenu ReMatchMenu = new ReMatchMenu();
        public static NetworkMenu NetworkMenu = new NetworkMenu();

        public static SignInMenu SignInMenu = new SignInMenu();

        public static UnlockMenu UnlockMenu = new UnlockMenu();

        public static MusicMenu MusicMenu = new MusicMenu();

        /// <summary>
        /// Static field initializers have already run before this body executes, so each field it
        /// touches holds an instance unless it was replaced. The calls run in source order, so a
        /// menu whose setup depends on another menu must come after that menu here.
        /// </summary>
        public static void Initiallize()
        {
            StartMenu.Initiallize();
            MainMenu.Initiallize();
            BlankMenu.Initiallize();

            PlayMenu.Initiallize();
            LoadMenu.Initiallize();

            InGameMenu.Initiallize();
            PauseMenu.Initiallize();
            PostGameMenu.Initiallize();

            OptionsMenu.Initiallize();
            ControllerLayoutMenu.Initiallize();

            AchievementsMenu.Initiallize();
            StatisticsMenu.Initiallize();
            StatsAchievementsMenu.Initiallize();
            CreditsMenu.Initiallize();

            ReMatchMenu.Initiallize();
            NetworkMenu.Initiallize();

            SignInMenu.Initiallize();
            MusicMenu.Initiallize();

            UnlockMenu.Initiallize();
        }
    }
}
