/*
 * Holds a tab's caption and URL; the parameterless constructor captions the tab "Tab" and leaves
 * the URL empty. NotifyParentProperty tells the designer to mark the parent property changed when
 * either value is edited.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Web.UI;

namespace BPM.WebControls
{
	public class TabItem 
	{
		protected string _text = String.Empty;
		protected string _url = String.Empty;
		public TabItem()
		{
			_text = @"Tab";
		}

		public TabItem(string text, string url)
		{
			Text = text;
			URL = url;
		}

		[NotifyParentProperty(true)]
		public string Text
		{
			get { return _text; }
			set { _text = value; }
		}

		[NotifyParentProperty(true)]
		[Editor("System.Web.UI.Design.UrlEditor", typeof(System.Drawing.Design.UITypeEditor))]
		public string URL
		{
			get { return _url; }
			set { _url = value; }
		}
	}
}
