/*
 * A hyperlink that opens its target in a popup window instead of navigating, passing a task id and
 * a step id. OnLoad registers one shared script function per page. AddAttributesToRender points
 * the link's onclick at that function with this control's values. The ids and the window geometry
 * live in view state, with -1 for an unset id.
 */
using System;
using System.Text;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace BPM.WebControls
{
    [
    ToolboxData("<{0}:ProcessLink runat=server></{0}:ProcessLink>"),
    DefaultProperty("ProcStepID")
    ]
    public class ProcessLink : HyperLink
    {
        /// <summary>
        /// Only stored ints are read back; anything else yields -1.
        /// </summary>
        public int TaskID
        {
            get
            {
                object obj = this.ViewState["TaskID"];
                if (obj is int)
                {
                    return (int)obj;
                }
                return -1;
            }
            set
            {
                this.ViewState["TaskID"] = value;
            }
        }

        public int ProcStepID
        {
            get
            {
                object obj = this.ViewState["ProcStepID"];
                if (obj is int)
                {
                    return (int)obj;
                }
                return -1;
            }
            set
            {
                this.ViewState["ProcStepID"] = value;
            }
        }

        [DefaultValue("200")]
        public virtual int PopupWndX
        {
            get
            {
                object obj = this.ViewState["PopupWndX"];
                if (obj is int)
                {
                    return (int)obj;
                }
                return 200;
            }
            set
            {
                this.ViewState["PopupWndX"] = value;
            }
        }

        [DefaultValue("0")]
        public virtual int PopupWndY
        {
            get
            {
                object obj = this.ViewState["PopupWndY"];
                if (obj is int)
                {
                    return (int)obj;
                }
                return 0;
            }
            set
            {
                this.ViewState["PopupWndY"] = value;
            }
        }

        [DefaultValue("850")]
        public virtual int PopupWndWidth
        {
            get
            {
                object obj = this.ViewState["PopupWndWidth"];
                if (obj is int)
                {
                    return (int)obj;
                }
                return 850;
            }
            set
            {
                this.ViewState["PopupWndWidth"] = value;
            }
        }

        [DefaultValue("745")]
        public virtual int PopupWndHeight
        {
            get
            {
                object obj = this.ViewState["PopupWndHeight"];
                if (obj is int)
                {
                    return (int)obj;
                }
                return 745;
            }
            set
            {
                this.ViewState["PopupWndHeight"] = value;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            ClientScriptManager clientScript = this.Page.ClientScript;
            // Registration is keyed by type and name, so with many ProcessLinks on a page the
            // function is emitted once.
            if (!clientScript.IsClientScriptBlockRegistered(typeof(ProcessLink), "ProcessLink_OpenPopupWnd"))
            {
                StringBuilder builder = new StringBuilder();
                builder.AppendLine("function ProcessLink_OpenPopupWnd(url,tid,pid,x,y,w,h) {");
                builder.AppendLine("    if(url.indexOf('?')==-1)");
                builder.AppendLine("        url += '?'");
                builder.AppendLine("    else");
                builder.AppendLine("        url += '&'");
                // The fixed window name ProcessFormWnd makes every ProcessLink reuse the same
                // popup, which focus() then brings forward. tid and pid follow "?" or "&",
                // depending on whether the href already has a query.
                builder.AppendLine("    newwindow = window.open (url + 'tid=' + tid + '&pid=' + pid, 'ProcessFormWnd', 'height='+h+', width='+w+', top='+y+', left='+x+', toolbar=no, menubar=no, scrollbars=yes, resizable=yes, location=no, status=yes');");
                builder.AppendLine("    if( newwindow != null)");
                builder.AppendLine("        newwindow.focus();");
                builder.AppendLine("    }");
                clientScript.RegisterClientScriptBlock(typeof(ProcessLink), "ProcessLink_OpenPopupWnd", builder.ToString(), true);
            }
            base.OnLoad(e);
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            // Example with default geometry, TaskID 5 and ProcStepID 7:
            // ProcessLink_OpenPopupWnd(this.href,'5','7',200,0,850,745);return false;. The ids are
            // quoted and the geometry is not, and return false cancels the link's own navigation.
            string format = "ProcessLink_OpenPopupWnd(this.href,'{0}','{1}',{2},{3},{4},{5});return false;";
            string script = string.Format(format, this.TaskID, this.ProcStepID, this.PopupWndX.ToString(), this.PopupWndY.ToString(), this.PopupWndWidth.ToString(), this.PopupWndHeight.ToString());
            // Set before base.AddAttributesToRender, which writes Attributes onto the tag; this
            // replaces any onclick assigned elsewhere.
            this.Attributes["onclick"] = script;
            base.AddAttributesToRender(writer);
        }
    }
}
