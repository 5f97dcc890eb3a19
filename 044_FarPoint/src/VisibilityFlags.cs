/*
 * Flags in which Hidden is zero, so Visible is the only bit that can be set.
 */
using System;

[Flags]
internal enum VisibilityFlags
{
	Hidden = 0,
	Visible = 1
}
