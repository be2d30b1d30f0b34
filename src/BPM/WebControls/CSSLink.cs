/*
 * Renders a stylesheet link tag for a path kept in view state. At run time the path goes through
 * ResolveClientUrl, so a "~/" path becomes one the browser can reach. In the designer the path is
 * written as typed and is followed by a visible label.
 */
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;

namespace BPM.WebControls
{
    [
    ToolboxData("<{0}:CSSLink runat=server></{0}:CSSLink>"),
    DefaultProperty("CSSPath")
    ]
    public class CSSLink : WebControl
    {
        [Category("Navigation"), DefaultValue("../Style/Mian.css")]
        public string CSSPath
        {
            get
            {
                object obj = this.ViewState["CSSPath"];
                if (obj is string)
                {
                    return obj as string;
                }
                return string.Empty;
            }
            set
            {
                this.ViewState["CSSPath"] = value;
            }
        }

        protected override void Render(HtmlTextWriter writer)
        {
            string url;
            if (this.DesignMode)
            {
                url = CSSPath;
            }
            else
            {
                url = this.ResolveClientUrl(CSSPath);
            }
            writer.Write("<link href=\"" + url + "\" rel=\"stylesheet\" type=\"text/css\" />");
            // The link tag alone shows nothing on the design surface, so this text marks where the
            // control sits.
            if (this.DesignMode)
            {
                writer.Write("CSSLink");
            }
        }
    }
}
