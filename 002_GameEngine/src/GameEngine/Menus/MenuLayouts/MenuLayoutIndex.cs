/*
 * Indexes six menu layouts, from Options through PostGame, in declared order.
 */
using System;

namespace GameEngine.Menus.MenuLayouts
{
    public enum MenuLayoutIndex { Options, Credits, BuyGame, Music, Random, PostGame }
}
