/*
 * Renders a row of tabs as a one-row table, collecting the items declared as inner markup into
 * Items. Each item becomes a narrow separator cell followed by a content cell holding a link.
 * SelectedIndex, kept in view state, picks the tab that gets the highlight background and the "E"
 * class; the others get "F". Image URLs go through Helper.AppSiteToGlobalSite and then
 * ResolveClientUrl.
 */
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace BPM.WebControls
{
    /// <summary>
    /// 定义标签控件，派生自WebControl控件。
    /// </summary>
    [
    DefaultProperty("Items"),
    ToolboxData("<{0}:TabControl runat=\"server\"> </{0}:TabControl>"),
    ParseChildren(true, "Items")
    ]
    public class TabControl : WebControl
    {
        #region Declarations

        /// <summary>
        /// Holds the parsed tab items; this list is not kept in view state.
        /// </summary>
        protected ArrayList _items;
        protected string _initItemsString;

        #endregion

        #region property
        public TabControl()
        {
        }
        protected string UrlItemBgOn
        {
            get
            {
                // Both images sit under the application root and move into the configured sub-site
                // when one is set.
                string url = "~/Images/TabItemBgOn.jpg";
                return ResolveClientUrl(Helper.AppSiteToGlobalSite(url));
            }
        }
        protected string UrlItemSeprator
        {
            get
            {
                string url = "~/Images/TabItemSeprator.gif";
                return ResolveClientUrl(Helper.AppSiteToGlobalSite(url));
            }
        }

        public int SelectedIndex
        {
            get
            {
                // Defaults to the first tab when nothing has been set.
                if (ViewState["SelectedIndex"] == null)
                    return 0;
                return (int)ViewState["SelectedIndex"]; 
            }
            set
            {
                ViewState["SelectedIndex"] = value;
            }
        }

        public int PaddingLeft
        {
            get
            {
                if (ViewState["PaddingLeft"] == null)
                    return 10;
                return (int)ViewState["PaddingLeft"];
            }
            set { ViewState["PaddingLeft"] = value; }
        }
        
        public int PaddingRight
        {
            get
            {
                if (ViewState["PaddingRight"] == null)
                    return 10;
                return (int)ViewState["PaddingRight"];
            }
            set { ViewState["PaddingRight"] = value; }
        }

        [
        Editor(typeof(TabItemsEditor), typeof(UITypeEditor)),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        PersistenceMode(PersistenceMode.InnerDefaultProperty)
        ]
        public ArrayList Items
        {
            // Created on first access, so the parser and the designer always get a list to add to.
            get
            {
                if (_items == null)
                    _items = new ArrayList();
                return _items;
            }
        }

        protected override HtmlTextWriterTag TagKey
        {
            get
            {
                // WebControl's Render wraps RenderContents in this tag, using the attributes from
                // AddAttributesToRender.
                return HtmlTextWriterTag.Table;
            }
        }
        #endregion

        #region Methods
        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            // Base attributes such as id, class and style come first; the fixed ones that follow
            // remove the table's default border and spacing.
            base.AddAttributesToRender(writer);
            writer.AddAttribute(HtmlTextWriterAttribute.Border, "0");
            writer.AddAttribute(HtmlTextWriterAttribute.Cellspacing, "0");
            writer.AddAttribute(HtmlTextWriterAttribute.Cellpadding, "0");
            writer.AddAttribute(HtmlTextWriterAttribute.Height, "39px");
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            // empty table
            if (_items == null || _items.Count == 0)
            {
                // A placeholder row, so an empty control still renders a visible table.
                writer.Write("<tr><td>TableControl</td></tr>");
                return;
            }
            // table with rows and columns
            writer.Write("<tr>");

            for (int i = 0; i < _items.Count; i++)
                WriteTabItem(writer, i, _items[i] as TabItem);

            writer.Write("</tr>");
        }
        protected virtual void WriteTabItem(HtmlTextWriter writer, int index, TabItem tabItem)
        {
            #region
            StringBuilder str = new StringBuilder();
            #region seprator
            string separator = null;
            // The separator image is skipped for the first tab and on either side of the selected
            // one, where the highlight background sits. With SelectedIndex 2, tabs 1 and 4 get the
            // image, while tabs 0, 2 and 3 get an empty 2px cell.
            if (SelectedIndex != index &&
                SelectedIndex != index - 1 &&
                index != 0)
            {
                separator = UrlItemSeprator;
            }
            if (separator != null)
            {
                str.Append("<td style=\"width:2px;background-image:url(" + UrlItemSeprator + "); background-repeat: no-repeat; background-position: center center;\"></td>");
            }
            else
            {
                str.Append("<td style=\"width:2px\"></td>");
            }
            

            #endregion
            str.Append("<td style=\"");
            #region On-Off
            if (SelectedIndex == index)
            {
                // Aligned to the bottom centre, so the highlight image sits under the selected
                // tab's text.
                str.Append("background-image:url(" + UrlItemBgOn + "); background-repeat: no-repeat; background-position: center bottom;");
            }
            #endregion
            str.Append(" width: 91px; text-align: center;");
            str.Append(" padding-right: "); str.Append(PaddingRight.ToString()); str.Append("px;");
            str.Append(" padding-left: "); str.Append(PaddingLeft.ToString()); str.Append("px;"); 
            str.Append("\"");
            str.Append(">");
            str.Append("<a");
            str.Append(" href='");
            // Resolved against the page, so a "~/" URL in the item becomes one the browser can
            // follow.
            str.Append(Page.ResolveClientUrl(tabItem.URL)); 
            str.Append("'");
            str.Append(" class=");
            if (SelectedIndex == index)
            {
                str.Append("\"E\"");
            }
            else
            {
                str.Append("\"F\"");
            }
            str.Append(">");
            str.Append(tabItem.Text);
            str.Append("</a>");
            str.Append("</td>");
            writer.Write(str.ToString());

            #endregion
        }

        #endregion
    }
}
