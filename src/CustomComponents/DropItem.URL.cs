namespace CustomComponents
{
	public partial class DropItem
	{
		/// <summary>
		/// The field starts as an empty string, never null, until a caller assigns null.
		/// </summary>
		private string _url = string.Empty;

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
