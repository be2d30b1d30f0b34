/*
 * Renders a search panel whose input fills data-source parameters. In quick mode it shows a
 * dropdown of the parameters flagged for quick search plus an "all" entry, a value box and two
 * buttons. In advanced mode it shows one text box for each parameter flagged for advanced search.
 * Button clicks post back with this control as event target; LoadPostData switches the modes and
 * stores the posted values in view state, and ApplayParameterValue later copies the stored values
 * into a ParameterCollection's DefaultValue.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;
using BPM.Client.Data.Common;
using System.Collections.Generic;

namespace BPM.WebControls
{
    [ToolboxData("<{0}:QuickSearch runat=server></{0}:QuickSearch>")]
    [DefaultProperty("Text")]
    public class QuickSearch : WebControl,IPostBackDataHandler
    {
        /// <summary>
        /// Chooses which layout Render draws.
        /// </summary>
        public enum QuickSearchDisplayModel
        {
            QuickSearch,
            AdvancedSearch
        }

        /// <summary>
        /// Chooses which parameters ApplayParameterValue fills: the single quick-search one, or
        /// each advanced-search one.
        /// </summary>
        public enum QuickSearchSearchModel
        {
            QuickSearch,
            AdvancedSearch
        }

        /// <summary>
        /// This is held only in this field, not in view state, so it has to be supplied again on
        /// each request before Render or ApplayParameterValue; the getter creates an empty
        /// collection when none was set.
        /// </summary>
        private QueryParameterCollection _queryParameters;
        [Browsable(false)]
        public QueryParameterCollection QueryParameters
        {
            get
            {
                if (null==_queryParameters)
                {
                    _queryParameters = new QueryParameterCollection();
                }
                return _queryParameters;
            }
            set
            {
                _queryParameters = value;
            }
        }
        [Browsable(false)]
        public QuickSearchDisplayModel DisplayModel
        {
            get
            {
                object v = ViewState["DisplayModel"];
                if (v is QuickSearchDisplayModel)
                    return (QuickSearchDisplayModel)v;
                else
                    return QuickSearchDisplayModel.QuickSearch;
            }
            set
            {
                ViewState["DisplayModel"] = value;
            }
        }
        [Browsable(false)]
        public QuickSearchSearchModel SearchModel
        {
            get
            {
                object v = ViewState["SearchModel"];
                if (v is QuickSearchSearchModel)
                    return (QuickSearchSearchModel)v;
                else
                    return QuickSearchSearchModel.QuickSearch;
            }
            set
            {
                ViewState["SearchModel"] = value;
            }
        }
        /// <summary>
        /// Posted values are stored in view state as one string, built by
        /// StringBuilderHelper.GenString with ';' and '=' and parsed back by
        /// StringParser.ParseMapString with the same separators. Each get returns a newly parsed
        /// dictionary, so changes last only once the dictionary is assigned back.
        /// </summary>
        [Browsable(false)]
        private Dictionary<string, string> Parameters
        {
            get
            {
                object v = ViewState["Parameters"];
                if (v is string)
                {
                    return StringParser.ParseMapString((string)v, new char[] { ';' }, new char[] { '=' });
                }
                 
                return new Dictionary<string, string>();
            }
            set
            {
                ViewState["Parameters"] = StringBuilderHelper.GenString(value,";","=");
            }
        }
        /// <summary>
        /// In quick mode only the parameter whose Name equals QuickSerachParameterName is set. For
        /// example, with "title" chosen and title=abc stored, the parameter named title gets
        /// DefaultValue "abc" and the others keep theirs. In advanced mode each parameter that has
        /// a stored value and a QueryParameter flagged AdvancedSearch gets that value.
        /// </summary>
        public void ApplayParameterValue(ParameterCollection parameters)
        {
            Dictionary<string, string> ps = Parameters;
            string v;
            if (SearchModel == QuickSearchSearchModel.QuickSearch)
            {
                foreach (Parameter p in parameters)
                {
                    if (p.Name == QuickSerachParameterName && ps.TryGetValue(p.Name, out v))
                    {
                        p.DefaultValue = v;
                    }
                }
            }
            else
            {
                foreach (Parameter p in parameters)
                {
                    
                    // A data source parameter that is not in QueryParameters gets no value.
                    QueryParameter qp = QueryParameters.TryGetItem(p.Name);
                    if(qp != null && (qp.ParameterUIBindType&QueryParameterUIBindType.AdvancedSearch)==QueryParameterUIBindType.AdvancedSearch &&
                        ps.TryGetValue(p.Name,out v))
                    {
                        p.DefaultValue=v;
                    }
                }
            }
        }

        /// <summary>
        /// Name of the parameter picked in the quick-search dropdown, "all" when unset;
        /// LoadPostData updates it from the posted dropdown value.
        /// </summary>
        [DefaultValue("")]
        [Category("")]
        public string QuickSerachParameterName
        {
            get
            {
                object v = ViewState["QuickSerachParameterName"];
                if (v is string)
                {
                    return (string)v;
                }
                return "all";
            }
            set
            {
                ViewState["QuickSerachParameterName"] = value;
            }
        }

        /// <summary>
        /// Builds a new Table on each render and writes it out directly. The inner controls are
        /// never added to this control's Controls, so their input comes back only through
        /// LoadPostData reading the raw post fields by name.
        /// </summary>
        protected override void Render(HtmlTextWriter writer)
        {
            BPM.Resources.UIStrings str = new BPM.Resources.UIStrings();
            Dictionary<string, string> ps = Parameters;
            Table tb = new Table();
            TableRow tr;
            if (DisplayModel == QuickSearchDisplayModel.QuickSearch)
            {
                tb.Rows.Add(new TableRow());
                tb.Rows[0].Cells.Add(new TableCell());
                tb.Rows[0].Cells.Add(new TableCell());
                tb.Rows[0].Cells.Add(new TableCell());
                TextBox hidden = new TextBox();
                tb.Rows[0].Cells[0].Controls.Add(hidden);
                // The hidden box takes the control's own UniqueID so the page posts a field under
                // that key, which LoadPostData needs in order to be called.
                hidden.ID = this.UniqueID;
                hidden.Style.Add(HtmlTextWriterStyle.Display, "none");
                DropDownList list = new DropDownList();
                tb.Rows[0].Cells[0].Controls.Add(list);
                list.ID = this.UniqueID + "_pn";
                foreach (QueryParameter p in QueryParameters)
                {
                    if ((p.ParameterUIBindType & QueryParameterUIBindType.QuickSearch) == QueryParameterUIBindType.QuickSearch)
                    {
                        // Falls back to FriendlyName when DisplayName is empty.
                        string name = string.IsNullOrEmpty(p.DisplayName) ? p.FriendlyName : p.DisplayName;
                        list.Items.Add(new ListItem(name, p.Name));
                    }
                }
                // The "all" entry is appended last, with the localized "All" text;
                // QuickSerachParameterName defaults to its value.
                list.Items.Add(new ListItem(str["All"], "all"));
                // Selects the item whose value equals the current parameter name.
                list.Text = QuickSerachParameterName;
                TextBox txt = new TextBox();
                tb.Rows[0].Cells[1].Controls.Add(txt);
                txt.ID = this.UniqueID + "_sv";
                txt.Width=new Unit(100,UnitType.Pixel);
                string v=string.Empty;
                // Refills the value box with the stored value for the selected parameter, so a
                // search term survives postbacks.
                if (ps.TryGetValue(QuickSerachParameterName, out v))
                {
                    txt.Text=v;
                }
                txt.CssClass = "SchBox";
                Button button = new Button();
                tb.Rows[0].Cells[2].Controls.Add(button);
                button.ID = this.UniqueID + "_sch";
                button.Text = str["Search"];
                button.CssClass = "SchBtn";
                // The click posts back with this control's UniqueID as event target and "sch" as
                // argument, which LoadPostData reads.
                button.OnClientClick = this.Page.ClientScript.GetPostBackEventReference(GetPostBackOptions("sch"));
                Button button2 = new Button();
                tb.Rows[0].Cells[2].Controls.Add(button2);
                button2.ID = this.UniqueID + "_showadvsch";
                button2.Text = str["AdvSearch"];
                button2.CssClass = "SchBtn";
                // The argument "showadvsch" switches the panel to the advanced layout.
                button2.OnClientClick = this.Page.ClientScript.GetPostBackEventReference(GetPostBackOptions("showadvsch"));
            }
            else
            {
                tb.CssClass = "AdvSch";
                tr = new TableRow();
                tb.Rows.Add(tr);
                tr.Cells.Add(new TableCell());
                tr.CssClass = "Title";
                tr.Cells[0].ColumnSpan = 3;
                tr.Cells[0].Text = str["AdvSearch"];
                foreach (QueryParameter p in QueryParameters)
                {
                    if ((p.ParameterUIBindType & QueryParameterUIBindType.AdvancedSearch) == QueryParameterUIBindType.AdvancedSearch)
                    {
                        string name = string.IsNullOrEmpty(p.DisplayName) ? p.FriendlyName : p.DisplayName;
                        tr = new TableRow();
                        tb.Rows.Add(tr);
                        tr.Cells.Add(new TableCell());
                        tr.Cells.Add(new TableCell());
                        tr.Cells.Add(new TableCell());
                        tr.Cells[0].CssClass = "Left";
                        tr.Cells[1].CssClass = "Middle";
                        tr.Cells[2].CssClass = "Right";
                        tr.Cells[0].Text = name;
                        tr.Cells[1].Text = p.Description;
                        TextBox txt = new TextBox();
                        tr.Cells[2].Controls.Add(txt);
                        // The field name is UniqueID + "__" + parameter name; LoadPostData strips
                        // that prefix to get the parameter name back.
                        txt.ID = this.UniqueID + "__" + p.Name;
                        string v=string.Empty;
                        if (ps.TryGetValue(p.Name, out v))
                        {
                            txt.Text = v;
                        }
                        txt.Width=new Unit(80,UnitType.Percentage);
                        txt.CssClass = "SchBox";
                    }
                }
                tr = new TableRow();
                tb.Rows.Add(tr);
                tr.Cells.Add(new TableCell());
                tr.Cells.Add(new TableCell());
                tr.Cells[1].ColumnSpan = 2;
                tr.Cells[1].CssClass = "Left";
                Button button = new Button();
                tr.Cells[1].Controls.Add(button);
                button.ID = this.UniqueID + "_advsch";
                button.Text = str["AdvSearch"];
                button.CssClass = "SchBtn";
                // The argument "advsch" falls into LoadPostData's final branch: the layout returns
                // to quick and the advanced values become the ones applied.
                button.OnClientClick = this.Page.ClientScript.GetPostBackEventReference(GetPostBackOptions("advsch"));
                TextBox hidden = new TextBox();
                tr.Cells[1].Controls.Add(hidden);
                // Advanced mode needs the same hidden field as quick mode.
                hidden.ID = this.UniqueID;
                hidden.Style.Add(HtmlTextWriterStyle.Display, "none");
                tr = new TableRow();
                tb.Rows.Add(tr);
                tr.Cells.Add(new TableCell());
                tr.Cells[0].ColumnSpan = 3;
                // An empty 6px row closes the panel.
                tr.Cells[0].Style.Add(HtmlTextWriterStyle.Height, "6px");
            }
            tb.RenderControl(writer);
        }

        private PostBackOptions GetPostBackOptions(string eventArgument)
        {
            PostBackOptions option=new PostBackOptions(this,eventArgument);
            // With ClientSubmit set, the generated script submits the form itself.
            option.ClientSubmit=true;
            return option;
        }

        #region IPostBackDataHandler Members

        /// <summary>
        /// Runs on postbacks that carry the hidden UniqueID field. The mode switch happens only
        /// when this control was the event target, but posted values are collected every time.
        /// Returning true leads to RaisePostDataChangedEvent, which is empty.
        /// </summary>
        bool IPostBackDataHandler.LoadPostData(string postDataKey, System.Collections.Specialized.NameValueCollection postCollection)
        {
            //回传的事件名称
            string eventName = postCollection["__EVENTTARGET"];
            //回传的参数
            string eventArg = postCollection["__EVENTARGUMENT"];
            //判断回传事件是否与我有关
            if (eventName == this.UniqueID)
            {
                //根据回传参数判断具体处理方式
                if (eventArg == "sch")
                {
                    DisplayModel=QuickSearchDisplayModel.QuickSearch;
                    SearchModel = QuickSearchSearchModel.QuickSearch;
                }
                else if (eventArg == "showadvsch")
                {
                    // Only the layout changes; the applied values stay the quick ones until a
                    // search button is pressed.
                    DisplayModel = QuickSearchDisplayModel.AdvancedSearch;
                    SearchModel = QuickSearchSearchModel.QuickSearch;
                }
                else
                {
                    // Any other argument, including "advsch", lands here.
                    DisplayModel = QuickSearchDisplayModel.QuickSearch;
                    SearchModel = QuickSearchSearchModel.AdvancedSearch;
                }
            }
            // Collects every posted "UniqueID__name" field; with UniqueID "qs", the key "qs__title"
            // gives parameter "title".
            string prefix=postDataKey + "__";
            int prefixLength = prefix.Length;
            // Values merge into those already stored, so a field not posted this time keeps its
            // earlier value.
            Dictionary<string, string> ps = Parameters;
            string key;
            string value;
            foreach (string str in postCollection.Keys)
            {
                //检索控件自定义的回传数据
                if (null!=str && str.StartsWith(prefix))
                {
                    key = str.Substring(prefixLength);
                    value = postCollection[str];
                    ps[key] = value;
                }
            }
            // The dropdown and value box post as UniqueID_pn and UniqueID_sv; e.g. qs_pn=title and
            // qs_sv=abc set QuickSerachParameterName to title and store title=abc. In the advanced
            // layout no dropdown is posted, so this step is skipped.
            string name = postCollection[postDataKey + "_pn"];
            if (!string.IsNullOrEmpty(name))
            {
                QuickSerachParameterName = name;
                ps[name] = postCollection[postDataKey + "_sv"];
            }
            // Saves the merged values to view state.
            Parameters = ps;
            return true;
        }

        void IPostBackDataHandler.RaisePostDataChangedEvent()
        {
        }

        #endregion
    }
}
