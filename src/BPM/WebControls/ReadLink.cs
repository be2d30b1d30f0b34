/*
 * A hyperlink that opens its target in a shared popup window, passing only a task id. OnLoad
 * registers the ReadLink_OpenPopupWnd script once per page. AddAttributesToRender makes onclick
 * call that script with the task id and window geometry held in view state. Unset geometry falls
 * back to left 200, top 0, width 850 and height 745.
 */
namespace BPM.WebControls
{
    using System;
    using System.ComponentModel;
    using System.Text;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;

    [DefaultProperty("TaskID"), ToolboxData("<{0}:ReadLink runat=server></{0}:ReadLink>")]
    public class ReadLink : HyperLink
    {
        [DefaultValue("745")]
        public virtual int PopupWndHeight
        {
            get
            {
                object obj = this.ViewState["PopupWndHeight"];
                // A value stored with another type is ignored and the default is returned.
                if (obj is int)
                {
                    return (int) obj;
                }
                return 745;
            }
            set
            {
                this.ViewState["PopupWndHeight"] = value;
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
                    return (int) obj;
                }
                return 850;
            }
            set
            {
                this.ViewState["PopupWndWidth"] = value;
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
                    return (int) obj;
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
                    return (int) obj;
                }
                return 0;
            }
            set
            {
                this.ViewState["PopupWndY"] = value;
            }
        }

        public int TaskID
        {
            get
            {
                object obj = this.ViewState["TaskID"];
                if (obj is int)
                {
                    return (int) obj;
                }
                // -1 means no task id was set; it is still passed to the popup as '-1'.
                return -1;
            }
            set
            {
                this.ViewState["TaskID"] = value;
            }
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            // With TaskID 12 and default geometry the result is
            // ReadLink_OpenPopupWnd(this.href,'12',200,0,850,745);return false;. Only the task id
            // is quoted, and return false stops the browser from following the href itself.
            string format = "ReadLink_OpenPopupWnd(this.href,'{0}',{1},{2},{3},{4});return false;";
            string script = string.Format(format, this.TaskID, this.PopupWndX.ToString(), this.PopupWndY.ToString(), this.PopupWndWidth.ToString(), this.PopupWndHeight.ToString());
            // Must be set before the base call, which writes Attributes onto the tag; any other
            // onclick is replaced.
            this.Attributes["onclick"] = script;
            base.AddAttributesToRender(writer);
        }

        protected override void OnLoad(EventArgs e)
        {
            ClientScriptManager clientScript = this.Page.ClientScript;
            // The script is registered under the ProcessLink type with the key OpenPopupWnd. That
            // key differs from ProcessLink's own key, so a page holding both controls gets both
            // functions, each once.
            if (!clientScript.IsClientScriptBlockRegistered(typeof(ProcessLink), "OpenPopupWnd"))
            {
                StringBuilder builder = new StringBuilder();
                builder.AppendLine("function ReadLink_OpenPopupWnd(url,tid,x,y,w,h) {");
                // Chooses "?" or "&" so that tid is appended correctly whether or not the href
                // already has a query string. All ReadLinks reuse the one "ReadFormWnd" window.
                builder.AppendLine("    if(url.indexOf('?')==-1)");
                builder.AppendLine("        url += '?'");
                builder.AppendLine("    else");
                builder.AppendLine("        url += '&'");
                // Only tid is appended, whereas the ProcessLink script also adds pid.
                builder.AppendLine("    newwindow = window.open (url + 'tid=' + tid, 'ReadFormWnd', 'height='+h+', width='+w+', top='+y+', left='+x+', toolbar=no, menubar=no, scrollbars=yes, resizable=yes, location=no, status=yes');");
                builder.AppendLine("    if( newwindow != null)");
                builder.AppendLine("        newwindow.focus();");
                builder.AppendLine("    }");
                clientScript.RegisterClientScriptBlock(typeof(ProcessLink), "OpenPopupWnd", builder.ToString(), true);
            }
            base.OnLoad(e);
        }
    }
}
