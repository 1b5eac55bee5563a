namespace ZENLANIX.Fleet.Cimphony.Properties
{
	/// <summary>
	/// ローカライズされた文字列などを検索するための、厳密に型指定されたリソース クラスです。
	/// </summary>
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
	[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
	internal class Resources
	{
		private static global::System.Resources.ResourceManager resourceMan;

		private static global::System.Globalization.CultureInfo resourceCulture;

		internal Resources()
		{
		}

		/// <summary>
		/// このクラスで使用されているキャッシュされた ResourceManager インスタンスを返します。
		/// </summary>
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Resources.ResourceManager ResourceManager
		{
			get
			{
				if(resourceMan == null) {
					resourceMan = new global::System.Resources.ResourceManager("ZENLANIX.Fleet.Cimphony.Properties.Resources", typeof(Resources).Assembly);
				}
				return resourceMan;
			}
		}

		/// <summary>
		/// 現在のスレッドの CurrentUICulture プロパティをオーバーライドします。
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
		/// 型 System.Drawing.Bitmap のローカライズされたリソースを検索します。
		/// </summary>
		internal static global::System.Drawing.Bitmap CIMPHONY_POS
		{
			get
			{
				return (global::System.Drawing.Bitmap)ResourceManager.GetObject("CIMPHONY_POS", resourceCulture);
			}
		}
	}
}
