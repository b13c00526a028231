namespace GameEngine
{
    /// <summary>
    /// Provides various 'support' methods for specialised strings, related to the
    /// game loop.
    /// </summary>
    public static class MenuStringManager
    {
        /// <summary>
        /// Converts the given string to fit the style of menu name.ie set the right case etc.
        /// </summary>
        /// <param name="menuName">Name of the menu.</param>
        /// <returns>Menu string.</returns>
        public static string StringProcess(string menuName)
        {
            // Invariant lower-casing gives the same menu name under every system locale; a null
            // name throws.
            return menuName.ToLowerInvariant();
        }
    }
}
