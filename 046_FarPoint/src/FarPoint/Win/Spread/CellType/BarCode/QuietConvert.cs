using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Reflection;
using System.Runtime.Serialization;
using FarPoint.Win;
using System.Collections;
using System.Globalization;

namespace FarPoint.Win.Spread.CellType.BarCode
{
	/// <summary>
	/// クワイエットゾーンを表現するクラスです。
	/// </summary>
	[TypeConverter(typeof(Quiet.QuietConvert))]
	[Serializable]
	public sealed class Quiet : FarPoint.Win.Spread.CellType.BarCode.ValueBase, System.Runtime.Serialization.ISerializable
	{
		/// <summary>
		/// Shown when both sides are empty, and taken back as empty on parsing.
		/// </summary>
		internal const string DefaultText = "Standard";
		string left = "";
		string right = "";

		/// <summary>
		/// Goes through the setters so that null values become empty strings.
		/// </summary>
		Quiet(SerializationInfo info, StreamingContext context)
		{
			Left = (string)info.GetValue("Left", typeof(string));
			Right = (string)info.GetValue("Right", typeof(string));
		}

		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("Left", left);
			info.AddValue("Right", right);
		}

		/// <summary>
		/// <see cref="Quiet"/> クラスの新しいインスタンスを初期化します。
		/// </summary>
		public Quiet()
		{
		}

		/// <summary>
		/// 指定した左右値を使用して、<see cref="Quiet"/> クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="left">左側の値を表す文字列です。</param>
		/// <param name="right">右側の値を表す文字列です。</param>
		public Quiet(string left, string right)
		{
			Left = left;
			Right = right;
		}

		/// <summary>
		/// 指定した左右値を使用して、<see cref="Quiet"/> クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="left">左側の値を表す数値です。</param>
		/// <param name="right">右側の値を表す数値です。</param>
		public Quiet(float left, float right)
		{
			// The current culture is used, so a culture with comma decimals yields "1,5". That
			// text then clashes with the comma separator in ToString.
			Left = left.ToString(CultureInfo.CurrentCulture);
			Right = right.ToString(CultureInfo.CurrentCulture);
		}

		/// <summary>
		/// 指定したオブジェクトが、文字列表現と一致している場合、 true を返します。
		/// </summary>
		/// <param name="obj">Object</param>
		/// <returns>bool</returns>
		public override bool Equals(object obj)
		{
			// Equality compares display strings, so Quiet("", "") equals another object whose
			// ToString is "Standard".
			return obj != null && obj.ToString() == this.ToString();
		}


		/// <summary>
		/// 内部コードのハッシュ値を返します。
		/// </summary>
		/// <returns>内部コードのハッシュ値を返します。</returns>
		public override int GetHashCode()
		{
			// The hash is identity-based, while Equals compares by value.
			return base.GetHashCode();
		}

		/// <summary>
		/// 文字列表現をString型の値として返します。
		/// </summary>
		public override string ToString()
		{
			// Example: Left "2", Right "" gives "2, ". Both empty gives DefaultText.
			if (left != "" || right != "")
				return left + ", " + right;
			return DefaultText;
		}

		/// <summary>
		/// クワイエットゾーンの左側を表す文字列または数値を取得または設定します。
		/// </summary>
		[DefaultValue("")]
		[LocalizedDescription("Quiet.Left")]
		[NotifyParentProperty(true)]
		public string Left
		{
			get { return left; }
			set
			{
				// Null is stored as an empty string, so ToString and comparisons never see a null
				// side.
				left = value == null ? "" : value;
				NotifyChangeValue();
			}
		}

		/// <summary>
		/// クワイエットゾーンの右側を表す文字列または数値を取得または設定します。
		/// </summary>
		[DefaultValue("")]
		[LocalizedDescription("Quiet.Right")]
		[NotifyParentProperty(true)]
		public string Right
		{
			get { return right; }
			set
			{
				right = value == null ? "" : value;
				NotifyChangeValue();
			}
		}

		/// <summary>
		/// <see cref="Quiet"/> のタイプ コンバータです。
		/// </summary>
		internal class QuietConvert : TypeConverter
		{
			/// <summary>
			/// 特定のコンテキストからこのコンバーターにオブジェクトを変換できるプロパティが含まれている場合は、
			/// <see langword="true"/> を返します。
			/// これに対して、<see langword="false"/> を返した場合は、プロパティをフォームのエディターで編集できません。
			/// </summary>
			/// <param name="context">書式設定コンテキスト。</param>
			/// <param name="sourceType">型。</param>
			/// <returns>文字列から変換できる場合は <see langword="true"/>。</returns>
			public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
			{
				if (sourceType == typeof(string))
					return true;
				return base.CanConvertFrom(context, sourceType);
			}

			/// <summary>
			/// 指定されているコンテキスト内の値を、特定の型に変換できるかを確認します。
			/// </summary>
			/// <param name="context">カスタマイズできない形式を実装する <see cref="ITypeDescriptorContext"/> コンテキスト、サービス、型などに関する情報を提供します。</param>
			/// <param name="destinationType">値を変換したいデータ型を表す <see cref="Type"/>。</param>
			/// <returns><paramref name="destinationType"/> に、<see cref="InstanceDescriptor"/> または文字列が含まれる場合は <see langword="true"/>、それ以外の場合は <see langword="false"/>。</returns>
			public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
			{
				if (destinationType == typeof(string) || destinationType == typeof(InstanceDescriptor))
					return true;
				return base.CanConvertTo(context, destinationType);
			}

			/// <summary>
			/// 指定した値を、このコンバーターのデータ型に変換します。
			/// </summary>
			/// <param name="context">コンバーターが関連付けられたオブジェクトのコンテキスト。</param>
			/// <param name="culture">変換に使用されるカルチャ。</param>
			/// <param name="value">変換する値。</param>
			/// <returns>
			/// 変換した値。</returns>
			/// <exception cref="NotSupportedException">コンバーターを <paramref name="value"/> にすることができない場合。</exception>
			public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
			{
				if (value is string)
				{
					// The text is split on commas without trimming, so "1, 2" gives a Right of "
					// 2".
					var s = value.ToString().Split(',');
					Quiet q = new Quiet("", "");
					// One value other than the default sets both sides. Empty text, "Standard" or
					// more than two parts leave both sides empty.
					if (s.Length == 1 && s[0] != "" && s[0] != Quiet.DefaultText)
						q.Left = q.Right = s[0];
					else if (s.Length == 2)
					{
						q.Left = s[0];
						q.Right = s[1];
					}
					return q;
				}
				return base.ConvertFrom(context, culture, value);
			}

			/// <summary>
			/// 指定した値を、指定した型に変換します。
			/// </summary>
			/// <param name="context">無視されます</param>
			/// <param name="culture">カルチュアの考慮で使用される System.Globalization.CultureInfo です。</param>
			/// <param name="value">変換するオブジェクト</param>
			/// <param name="destinationType">変換を強制する Type です。 </param>
			/// <returns>現在の <paramref name="value" /> の型強制表現 </returns>
			public override object ConvertTo(
				ITypeDescriptorContext context,
				System.Globalization.CultureInfo culture,
				object value,
				Type destinationType)
			{
				if (destinationType == typeof(string))
					return value.ToString();
				if (destinationType == typeof(InstanceDescriptor))
				{
					Quiet quiet = (Quiet)value;
					// The designer generates a call to the (string, string) constructor.
					ConstructorInfo ci = typeof(Quiet).GetConstructor(new Type[] { typeof(string), typeof(string) });
					if (ci != null)
						return new InstanceDescriptor(ci, new object[]{ quiet.Left, quiet.Right });
				}
				return base.ConvertTo(context, culture, value, destinationType);
			}

			/// <summary>
			/// インスタンスの作成メソッドを呼び出して <see cref="T:System.ComponentModel.PropertyDescriptor"/> によって記述された <see cref="T:System.Type"/> を生成するには、
			/// このオブジェクトの <see cref="M:System.ComponentModel.TypeConverter.CreateInstance(Collections.IDictionary)"/> メソッドを使用する必要がありますか。
			/// </summary>
			/// <param name="context">書式設定コンテキスト。</param>
			/// <returns>
			/// メソッドをサポートしている場合は <see langword="true"/>。それ以外の場合は <see langword="false"/>。</returns>
			public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
			{
				return true;
			}

			/// <summary>
			/// インスタンスの作成メソッドを呼び出して <see cref="T:System.ComponentModel.PropertyDescriptor"/> によって記述された <see cref="T:System.Type"/> を生成するには、
			/// このメソッドを使用する必要があります。
			/// 指定されたプロパティ値を使用してオブジェクトの新しいインスタンスを作成するには、このメソッドを使用します。
			/// </summary>
			/// <param name="context">書式設定コンテキスト。</param>
			/// <param name="propertyValues">
			/// <see cref="T:System.Collections.IDictionary"/>。プロパティ名は キー値で、新しく作成されたオブジェクトの値は 値の値です。
			/// </param>
			/// <returns>オブジェクトの新しいインスタンス。値を作成するとき、<paramref name="propertyValues"/> に指定された値を使用してコンバーターが初期化します。</returns>
			public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
			{
				// Missing dictionary entries give null, which the setters turn into empty strings.
				return new Quiet((string)propertyValues["Left"], (string)propertyValues["Right"]);
			}

			/// <summary>
			/// GetProperties メソッドを使用して、サブプロパティを検索可能かどうかを指定する値を返します。
			/// </summary>
			/// <param name="context">書式を取得するコンテキスト。</param>
			/// <returns>GetPropertiesSupported を実装している場合は true、そうでない場合は false。</returns>
			public override bool GetPropertiesSupported(ITypeDescriptorContext context)
			{
				return true;
			}

			/// <summary>
			/// このオブジェクトに関連付けられたサブ プロパティのセットを返します。
			/// </summary>
			/// <param name="context">書式情報を返す ITypeDescriptorContext。</param>
			/// <param name="value">型のプロパティが定義されたオブジェクト。</param>
			/// <param name="attributes">プロパティを定義するために使用される属性の配列。</param>
			/// <returns>
			/// プロパティ、サイズなどの記述子が含まれる PropertyDescriptorCollection。
			/// </returns>
			public override PropertyDescriptorCollection GetProperties(
				ITypeDescriptorContext context,
				object value,
				Attribute[] attributes)
			{
				// Left is listed before Right in the property grid.
				return TypeDescriptor.GetProperties(value).Sort(new string[] { "Left", "Right" });
			}
		}

	}
}
