namespace AccountManager.My.Resources
{

	/// <summary>
	///   ローカライズされた文字列などを検索するための、厳密に型指定されたリソース クラスです。
	/// </summary>
	// このクラスは StronglyTypedResourceBuilder クラスが ResGen
	// または Visual Studio のようなツールを使用して自動生成されました。
	// メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
	// ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0"), global::System.Diagnostics.DebuggerNonUserCodeAttribute(), global::System.Runtime.CompilerServices.CompilerGenerated()]
	[global::Microsoft.VisualBasic.HideModuleNameAttribute()]
	internal class Resources
	{

		private static global::System.Resources.ResourceManager resourceMan;

		private static global::System.Globalization.CultureInfo resourceCulture;

		[global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		internal Resources()
		{
		}

		/// <summary>
		///   このクラスで使用されているキャッシュされた ResourceManager インスタンスを返します。
		/// </summary>
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Resources.ResourceManager ResourceManager
		{
			get
			{
				if (object.ReferenceEquals(resourceMan, null))
				{
					global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("AccountManager.My.Resources.Resources", typeof(Resources).Assembly);
					resourceMan = temp;
				}
				return resourceMan;
			}
		}

		/// <summary>
		///   すべてのリソース検索で現在のスレッドの CurrentUICulture プロパティをオーバーライドします。
		/// </summary>
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Globalization.CultureInfo Culture
		{
			get
			{
				return resourceCulture;
			}
			set
			{
				resourceCulture = value;
			}
		}

		/// <summary>
		///   型 System.Drawing.Bitmap のローカライズされたリソースを検索します。
		/// </summary>
		internal static global::System.Drawing.Bitmap DragAndDrop
		{
			get
			{
				object obj = ResourceManager.GetObject("DragAndDrop", resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		/// <summary>
		///   型 System.Drawing.Bitmap のローカライズされたリソースを検索します。
		/// </summary>
		internal static global::System.Drawing.Bitmap Icon_Aggregate
		{
			get
			{
				object obj = ResourceManager.GetObject("Icon_Aggregate", resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		/// <summary>
		///   型 System.Drawing.Bitmap のローカライズされたリソースを検索します。
		/// </summary>
		internal static global::System.Drawing.Bitmap Icon_Close
		{
			get
			{
				object obj = ResourceManager.GetObject("Icon_Close", resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		/// <summary>
		///   型 System.Drawing.Bitmap のローカライズされたリソースを検索します。
		/// </summary>
		internal static global::System.Drawing.Bitmap Icon_CopySave
		{
			get
			{
				object obj = ResourceManager.GetObject("Icon_CopySave", resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		/// <summary>
		///   型 System.Drawing.Bitmap のローカライズされたリソースを検索します。
		/// </summary>
		internal static global::System.Drawing.Bitmap Icon_Delete
		{
			get
			{
				object obj = ResourceManager.GetObject("Icon_Delete", resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		/// <summary>
		///   型 System.Drawing.Bitmap のローカライズされたリソースを検索します。
		/// </summary>
		internal static global::System.Drawing.Bitmap Icon_Edit
		{
			get
			{
				object obj = ResourceManager.GetObject("Icon_Edit", resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		/// <summary>
		///   型 System.Drawing.Bitmap のローカライズされたリソースを検索します。
		/// </summary>
		internal static global::System.Drawing.Bitmap Icon_Payment
		{
			get
			{
				object obj = ResourceManager.GetObject("Icon_Payment", resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		/// <summary>
		///   型 System.Drawing.Bitmap のローカライズされたリソースを検索します。
		/// </summary>
		internal static global::System.Drawing.Bitmap Icon_Product
		{
			get
			{
				object obj = ResourceManager.GetObject("Icon_Product", resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		/// <summary>
		///   型 System.Drawing.Bitmap のローカライズされたリソースを検索します。
		/// </summary>
		internal static global::System.Drawing.Bitmap Icon_Save
		{
			get
			{
				object obj = ResourceManager.GetObject("Icon_Save", resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		/// <summary>
		///   型 System.Drawing.Bitmap のローカライズされたリソースを検索します。
		/// </summary>
		internal static global::System.Drawing.Bitmap Logo_d
		{
			get
			{
				object obj = ResourceManager.GetObject("Logo_d", resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		/// <summary>
		///   型 System.Drawing.Bitmap のローカライズされたリソースを検索します。
		/// </summary>
		internal static global::System.Drawing.Bitmap Logo_Merpay
		{
			get
			{
				object obj = ResourceManager.GetObject("Logo_Merpay", resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		/// <summary>
		///   型 System.Drawing.Bitmap のローカライズされたリソースを検索します。
		/// </summary>
		internal static global::System.Drawing.Bitmap Logo_PayPay
		{
			get
			{
				object obj = ResourceManager.GetObject("Logo_PayPay", resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		/// <summary>
		///   型 System.Drawing.Bitmap のローカライズされたリソースを検索します。
		/// </summary>
		internal static global::System.Drawing.Bitmap Logo_Trial
		{
			get
			{
				object obj = ResourceManager.GetObject("Logo_Trial", resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		/// <summary>
		///   型 System.Drawing.Bitmap のローカライズされたリソースを検索します。
		/// </summary>
		internal static global::System.Drawing.Bitmap Logo_Waon
		{
			get
			{
				object obj = ResourceManager.GetObject("Logo_Waon", resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}
	}
}
