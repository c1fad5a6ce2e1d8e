/*
 * Defines combinable hotkey modifier keys and a parameterless delegate type for hotkeys.
 */
using System;

namespace sytazo.tools.globalkeys
{
    /// <summary>
    /// The values are single bits, so modifiers combine with bitwise OR, e.g. Ctrl | Shift is
    /// 0x0006; NoMod is 0 and adds nothing.
    /// </summary>
    [Flags]
    public enum Modifiers
    {
        NoMod = 0x0000,
        Alt = 0x0001,
        Ctrl = 0x0002,
        Shift = 0x0004,
        Win = 0x0008
    }
    public delegate void HotkeyHandler();
}
