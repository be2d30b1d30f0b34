/*
 * Renders a hyperlink whose click opens the page at NavigateUrl in a popup window instead of
 * navigating. Its settings (link type, process name, owner position, task, step and draft ids,
 * popup position and size) are kept in view state so they survive postbacks, and each getter
 * returns a default when nothing of the right type is stored. OnLoad registers the client function
 * FormLink_OpenPopupWnd once per page. AddAttributesToRender then builds a query string from the
 * settings and writes an onclick that calls that function with it, so Load has to run before
 * render, as it does in the page lifecycle.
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
    [ToolboxData("<{0}:FormLink runat=server></{0}:FormLink>")]
    [DefaultProperty("ProcessName")]
    public class FormLink:HyperLink
    {
        /// <summary>
        /// Post when unset. Its enum name is sent as the md query value.
        /// </summary>
        [DefaultValue(FormLinkType.Post)]
        public FormLinkType FormLinkType
        {
            get
            {
                object curValue = ViewState["FormLinkType"];
                if (curValue is FormLinkType)
                {
                    return (FormLinkType)curValue;
                }
                return FormLinkType.Post;
            }
            set
            {
                ViewState["FormLinkType"] = value;
            }
        }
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
        public string OwnerPosition
        {
            get
            {
                object curValue = ViewState["OwnerPosition"];
                if (curValue is string)
                {
                    return curValue as string;
                }
                return string.Empty;
            }
            set
            {
                ViewState["OwnerPosition"] = value;
            }
        }
        /// <summary>
        /// -1 means no task; AddAttributesToRender then leaves tid out of the query.
        /// </summary>
        public int TaskID
        {
            get
            {
                object curValue = ViewState["TaskID"];
                if (curValue is int)
                {
                    return (int)curValue;
                }
                return -1;
            }
            set
            {
                ViewState["TaskID"] = value;
            }
        }
        /// <summary>
        /// Follows the same -1 rule as TaskID, for the pid query value.
        /// </summary>
        public int ProcStepID
        {
            get
            {
                object curValue = ViewState["ProcStepID"];
                if (curValue is int)
                {
                    return (int)curValue;
                }
                return -1;
            }
            set
            {
                ViewState["ProcStepID"] = value;
            }
        }
        /// <summary>
        /// Guid.Empty means no draft and drops did from the query.
        /// </summary>
        public Guid DraftID
        {
            get
            {
                object curValue = ViewState["DraftID"];
                if (curValue is Guid)
                {
                    return (Guid)curValue;
                }
                return Guid.Empty;
            }
            set
            {
                ViewState["DraftID"] = value;
            }
        }

        /// <summary>
        /// Left edge of the popup in pixels, 200 when unset; the next three give the top (0), width
        /// (850) and height (745).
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
            // The block is keyed by type and name, so with several FormLinks on a page the
            // function is emitted only once.
            if (!cs.IsClientScriptBlockRegistered(typeof(FormLink), "FormLink_OpenPopupWnd"))
            {
                System.Text.StringBuilder csb = new System.Text.StringBuilder();
                csb.AppendLine("function FormLink_OpenPopupWnd(url,param,x,y,w,h) {");
                // Every FormLink targets the window named BPMFormWnd, so a later click loads into
                // an already open popup, which focus() then brings forward.
                csb.AppendLine("    newwindow = window.open (url + param, 'BPMFormWnd', 'height='+h+', width='+w+', top='+y+', left='+x+', toolbar=no, menubar=no, scrollbars=yes, resizable=yes, location=no, status=yes');");
                csb.AppendLine("    if( newwindow != null)");
                csb.AppendLine("        newwindow.focus();");
                csb.AppendLine("    }");
                // The last argument makes the framework wrap the script in script tags.
                cs.RegisterClientScriptBlock(typeof(FormLink),"FormLink_OpenPopupWnd",csb.ToString(),true);
            }
            base.OnLoad(e);
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            string param = string.Empty;
            // md is always added first, so param is never empty at the later checks and each
            // further field gets a leading &.
            param += "md=" + FormLinkType.ToString();
            if (!string.IsNullOrEmpty(ProcessName))
            {
                if (!string.IsNullOrEmpty(param))
                    param += "&";
                // Text values are UTF-8 URL-encoded; the numeric ids and the Guid are appended in
                // their plain string form.
                param += "pn=" + HttpUtility.UrlEncode(ProcessName, System.Text.Encoding.UTF8);
            }
            if (!string.IsNullOrEmpty(OwnerPosition))
            {
                if (!string.IsNullOrEmpty(param))
                    param += "&";
                param += "owner=" + HttpUtility.UrlEncode(OwnerPosition, System.Text.Encoding.UTF8);
            }
            if (TaskID != -1)
            {
                if (!string.IsNullOrEmpty(param))
                    param += "&";
                param += "tid=" + TaskID;
            }
            if (ProcStepID != -1)
            {
                if (!string.IsNullOrEmpty(param))
                    param += "&";
                param += "pid=" + ProcStepID;
            }
            if (DraftID != Guid.Empty)
            {
                if (!string.IsNullOrEmpty(param))
                    param += "&";
                param += "did=" + DraftID;
            }

            // The separator depends on whether NavigateUrl already has a query. For example, type
            // Post, ProcessName "Leave", TaskID 12 and NavigateUrl "Form.aspx" give
            // "?md=Post&pn=Leave&tid=12", while "Form.aspx?x=1" gives "&md=Post&pn=Leave&tid=12".
            if(NavigateUrl.Contains("?"))
                param = "&"+param;
            else
                param = "?"+param;
            // this.href is the rendered NavigateUrl, to which the client function appends param;
            // with the defaults this gives
            // FormLink_OpenPopupWnd(this.href,'?md=Post&pn=Leave&tid=12',200,0,850,745), and
            // return false stops the current page from also following the link.
            string fmt = "FormLink_OpenPopupWnd(this.href,'{0}',{1},{2},{3},{4});return false;";
            string click = string.Format(fmt, param,
                PopupWndX.ToString(), PopupWndY.ToString(),
                PopupWndWidth.ToString(), PopupWndHeight.ToString());
            // This is set before base.AddAttributesToRender, which writes the Attributes
            // collection, so the onclick appears on the rendered anchor.
            this.Attributes["onclick"] = click;
            base.AddAttributesToRender(writer);
        }
    }
}
