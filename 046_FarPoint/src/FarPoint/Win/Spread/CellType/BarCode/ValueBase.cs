/*
 * Values hold no link until AttachOwner supplies a name and an IOptionSetter; afterwards
 * NotifyChangeValue passes that name and the value itself to SetOptionValue, and before that it
 * does nothing.
 */
using FarPoint.Win;
using System.ComponentModel;

namespace FarPoint.Win.Spread.CellType.BarCode
{
	/// <summary>
	/// 値保持クラスのベースクラスです。
	/// </summary>
    [EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never), Browsable(false)]
	public class ValueBase
	{
		IOptionSetter _object;
		string name;

		internal void AttachOwner(string a, IOptionSetter b)
		{
			_object = b;
			name = a;
		}

		/// <summary>
		/// 値の変更を通知します。
		/// </summary>
		protected void NotifyChangeValue()
		{
			if (_object != null)
			{
				_object.SetOptionValue(name, this);
			}
		}
	}

}
