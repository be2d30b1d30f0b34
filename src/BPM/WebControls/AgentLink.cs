/*
 * Renders a hyperlink that, when a PostLink is assigned, opens its target in a popup by calling
 * the client function PostLink_OpenPopupWnd with that PostLink's UTF-8 URL-encoded ProcessName and
 * its popup position and size. The function is registered in PostLink.OnLoad, not here, so the
 * page has to register it by other means for the click to work. Without a PostLink the control
 * renders as a plain HyperLink.
 */
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Security.Principal;

namespace BPM.WebControls
{
    [ToolboxData("<{0}:AgentLink runat=server></{0}:AgentLink>")]
    [DefaultProperty("PostLink")]
    public class AgentLink : HyperLink
    {
        [Category("Navigation")]
        [DefaultValue(null)]
        public PostLink PostLink
        {
            get
            {
                // Null when nothing is stored or the stored value is not a PostLink.
                object curValue = ViewState["PostLink"];
                if (curValue is PostLink)
                {
                    return curValue as PostLink;
                }
                return null;
            }
            set
            {
                ViewState["PostLink"] = value;
            }
        }


        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            if (this.PostLink != null)
            {
                string fmt = "PostLink_OpenPopupWnd(this.href,'{0}',{1},{2},{3},{4});return false;";
                string click = string.Format(fmt, HttpUtility.UrlEncode(PostLink.ProcessName, System.Text.Encoding.UTF8),
                    PostLink.PopupWndX.ToString(), PostLink.PopupWndY.ToString(),
                    PostLink.PopupWndWidth.ToString(), PostLink.PopupWndHeight.ToString());
                this.Attributes["onclick"] = click;
            }
            base.AddAttributesToRender(writer);
        }
    }
}
