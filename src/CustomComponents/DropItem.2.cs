using System.ComponentModel;

namespace CustomComponents
{
	/// <summary>
	/// 定义下拉菜单项，派生自Object类型。
	/// </summary>
	[TypeConverter(typeof(DropItemConverter))]
	public class DropItem
	{
		/// <summary>
		/// Both fields start as empty strings, never null, until a caller assigns null.
		/// </summary>
		private string _text = string.Empty;

		private string _url = string.Empty;

		/// <summary>
		/// 初始化DropItem类的新实例。
		/// </summary>
		public DropItem()
		{
		}

		/// <summary>
		/// 获取或设置下拉菜单项的显示文本。
		/// </summary>
		public string Text
		{
			get
			{
				return _text;
			}
			set
			{
				_text = value;
			}
		}

		/// <summary>
		/// 获取或设置下拉菜单项指向的URL。
		/// </summary>
		public string URL
		{
			get
			{
				return _url;
			}
			set
			{
				_url = value;
			}
		}
	}
}
