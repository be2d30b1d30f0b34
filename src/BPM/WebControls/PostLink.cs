/*
 * Renders a hyperlink that opens NavigateUrl in a popup window with the process name appended as
 * the pn query value. ProcessName and the popup position and size live in view state, with
 * defaults when unset. OnLoad registers the PostLink_OpenPopupWnd client function once per page,
 * and AddAttributesToRender writes an onclick that calls it; AgentLink writes calls to the same
 * function.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Security.Principal;

namespace BPM.WebControls
{
    [ToolboxData("<{0}:PostLink runat=server></{0}:PostLink>")]
    [DefaultProperty("ProcessName")]
    public class PostLink:HyperLink
    {
        /// <summary>
        /// Empty when unset. It is still sent in that case, so the popup opens with an empty pn
        /// value.
        /// </summary>
        [Category("Navigation")]
        [DefaultValue("")]
        public string ProcessName
        {
            get
            {
                object curValue = ViewState["ProcessName"];
                if (curValue is string)
                {
                    return curValue as string;
                }
                return string.Empty;
            }
            set
            {
                ViewState["ProcessName"] = value;
            }
        }

        /// <summary>
        /// Left edge of the popup in pixels, 200 when unset; the top, width and height below
        /// default to 0, 850 and 745.
        /// </summary>
        [DefaultValue("200")]
        public virtual int PopupWndX
        {
            get
            {
                object curValue = ViewState["PopupWndX"];
                if (curValue is int)
                {
                    return (int)curValue;
                }
                return 200;
            }
            set
            {
                ViewState["PopupWndX"] = value;
            }
        }

        [DefaultValue("0")]
        public virtual int PopupWndY
        {
            get
            {
                object curValue = ViewState["PopupWndY"];
                if (curValue is int)
                {
                    return (int)curValue;
                }
                return 0;
            }
            set
            {
                ViewState["PopupWndY"] = value;
            }
        }

        [DefaultValue("850")]
        public virtual int PopupWndWidth
        {
            get
            {
                object curValue = ViewState["PopupWndWidth"];
                if (curValue is int)
                {
                    return (int)curValue;
                }
                return 850;
            }
            set
            {
                ViewState["PopupWndWidth"] = value;
            }
        }

        [DefaultValue("745")]
        public virtual int PopupWndHeight
        {
            get
            {
                object curValue = ViewState["PopupWndHeight"];
                if (curValue is int)
                {
                    return (int)curValue;
                }
                return 745;
            }
            set
            {
                ViewState["PopupWndHeight"] = value;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            ClientScriptManager cs = this.Page.ClientScript;
            // The block is keyed by type and name, so several PostLinks emit the function once;
            // the true passed at registration adds the script tags.
            if (!cs.IsClientScriptBlockRegistered(typeof(PostLink), "PostLink_OpenPopupWnd"))
            {
                System.Text.StringBuilder csb = new System.Text.StringBuilder();
                csb.AppendLine("function PostLink_OpenPopupWnd(url,pname,x,y,w,h) {");
                // The separator is chosen in the browser: ? when the href has no query yet,
                // otherwise &.
                csb.AppendLine("    if(url.indexOf('?')==-1)");
                csb.AppendLine("        url += '?'");
                csb.AppendLine("    else");
                csb.AppendLine("        url += '&'");
                // All PostLinks share the window name PostFormWnd, so a new click reuses a popup
                // that is already open.
                csb.AppendLine("    newwindow = window.open (url + 'pn=' + pname, 'PostFormWnd', 'height='+h+', width='+w+', top='+y+', left='+x+', toolbar=no, menubar=no, scrollbars=yes, resizable=yes, location=no, status=yes');");
                csb.AppendLine("    if( newwindow != null)");
                csb.AppendLine("        newwindow.focus();");
                csb.AppendLine("    }");
                cs.RegisterClientScriptBlock(typeof(PostLink),"PostLink_OpenPopupWnd",csb.ToString(),true);
            }
            base.OnLoad(e);
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            string fmt = "PostLink_OpenPopupWnd(this.href,'{0}',{1},{2},{3},{4});return false;";
            // ProcessName is UTF-8 URL-encoded before it is placed inside the quoted argument. For
            // example, "Leave Request" with NavigateUrl "Post.aspx" gives
            // PostLink_OpenPopupWnd(this.href,'Leave+Request',200,0,850,745), which opens
            // Post.aspx?pn=Leave+Request.
            string click = string.Format(fmt, HttpUtility.UrlEncode(ProcessName, System.Text.Encoding.UTF8),
                PopupWndX.ToString(), PopupWndY.ToString(),
                PopupWndWidth.ToString(), PopupWndHeight.ToString());
            // The return false in the handler keeps the browser from following href in the current
            // window.
            this.Attributes["onclick"] = click;
            base.AddAttributesToRender(writer);
        }
    }
}
