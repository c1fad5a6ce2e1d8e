/*
 * Keyboard modifier flags, each a separate bit so they combine with bitwise OR.
 */
using System;

[Flags]
public enum ModifierKeys : uint
{
    Alt = 1,
    Control = 2,
    Shift = 4,
    Win = 8
}
