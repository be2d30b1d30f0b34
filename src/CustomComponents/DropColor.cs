/*
 * Renders a select element with one option per entry in DropItemList, each carrying the entry's
 * value, text and a background colour. ParseChildren(true, "DropItemList") makes the control's
 * inner markup fill that list, and the designer edits it through DropItemEditor. Each entry has to
 * be a DropItem, because the foreach casts it.
 */
using System.Drawing.Design;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections;

namespace CustomComponents
{
	[ 
	 ParseChildren(true,"DropItemList")
	]
    

	public class DropColor : System.Web.UI.WebControls.WebControl 
	{
		private ArrayList dropItemList; 

		[
		 PersistenceMode(PersistenceMode.InnerDefaultProperty),
		 Editor(typeof(DropItemEditor),typeof(UITypeEditor)),
		 Category("Behavior"),
		 Description("项集合"),
		 DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
		]
		public ArrayList DropItemList
		{
			get
			{
				if(dropItemList == null)
				{
					dropItemList = new ArrayList();
				}
				return dropItemList;
			}
		}
		

		protected override HtmlTextWriterTag TagKey{ get{ return HtmlTextWriterTag.Select;}}

		protected override void RenderContents(HtmlTextWriter writer)
		{
			foreach(DropItem dropItem in DropItemList)
			{
				if(dropItemList != null && dropItemList.Count > 0)
				{
					WebColorConverter webColorConverter = new WebColorConverter();
					writer.AddAttribute(HtmlTextWriterAttribute.Value, dropItem.Value.ToString());
					// WebColorConverter turns BackColor into an HTML colour string for the style
					// attribute.
					writer.AddStyleAttribute(HtmlTextWriterStyle.BackgroundColor,webColorConverter.ConvertToString(dropItem.BackColor));
					writer.RenderBeginTag(HtmlTextWriterTag.Option);
					writer.Write(dropItem.Text.ToString());
					writer.RenderEndTag();
				}
			}
			base.RenderContents (writer);

		}

	}	
 
 
 
}
