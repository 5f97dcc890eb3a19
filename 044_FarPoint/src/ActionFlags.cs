/*
 * Bit flags with two single bits, Primary and Secondary, and Both combining them.
 */
using System;

[Flags]
internal enum ActionFlags
{
    Primary = (1 << 0),

    Secondary = (1 << 1),

    Both = (Primary | Secondary),
}
