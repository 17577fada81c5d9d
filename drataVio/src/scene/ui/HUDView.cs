/*
 * HUD layouts as bit flags; NONE is zero and each other value is a single bit.
 */
using System;

namespace scene.ui
{
    [Flags]
    public enum HUDView
    {
        NONE = 0,
        MAIN = 1,
        PLAY = 2,
        START = 4,
        DEFENSE = 8,
        MAP = 16,
        EXIT_TOWN = 32,
        INTRO = 64
    }
}
