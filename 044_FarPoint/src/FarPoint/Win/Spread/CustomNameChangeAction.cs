/*
 * Name change actions are numbered from 1, so the default value, zero, matches no member.
 */
namespace FarPoint.Win.Spread
{
	public enum CustomNameChangeAction
	{
		Add = 1,
		Modify = 2,
		SetComment = 3,
		Remove = 4
	}
}
