/*
 * Delegate taking the sender and a BeforeSettingPropertyValueEventArgs, with the parameter named
 * arg.
 */
namespace FarPoint.Win.Spread
{
	public delegate void BeforeSettingPropertyValueHandler(object sender, BeforeSettingPropertyValueEventArgs arg);
}
