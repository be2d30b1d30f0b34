/*
 * Renders a period selector and turns the choice into a begin date and an end date. The selector
 * is a type dropdown for month, quarter, year or free period, plus a year box, quarter and month
 * dropdowns, two date boxes and an update button. All state lives in ViewState. LoadPostData
 * writes the posted fields back into the properties, BeginDate and EndDate derive the range from
 * them, and ApplayParameterValue copies the range into named query parameters. OnPreRender adds
 * the stylesheet, script include and localized name arrays before Render writes the fields, and
 * client script shows only the fields the chosen type uses.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using BPM.Client;
using BPM.Client.Data.Common;
using BPM.Resources;

namespace BPM.WebControls
{
    [DefaultProperty("Text")]
    [ToolboxData("<{0}:PeriodPicker runat=server></{0}:PeriodPicker>")]
    public class PeriodPicker : WebControl, IPostBackDataHandler
    {
        /// <summary>
        /// Created on first read, so the getter never returns null. Setting null is replaced by a
        /// new empty collection on the next read.
        /// </summary>
        private QueryParameterCollection _queryParameters;
        /// <summary>
        /// 参数
        /// </summary>
        [Browsable(false)]
        public QueryParameterCollection QueryParameters
        {
            get
            {
                if (this._queryParameters == null)
                {
                    this._queryParameters = new QueryParameterCollection();
                }
                return this._queryParameters;
            }
            set
            {
                this._queryParameters = value;
            }
        }

        #region 重载
        protected override void OnPreRender(EventArgs e)
        {
            // Page.Header is used directly, so the page needs a server-side head. The link is
            // found by its fixed id and the script include by its key, so several pickers on one
            // page add each only once.
            Control xDatePickerCSS = Page.Header.FindControl("XDatePickerCSS");
            if (xDatePickerCSS == null)
            {
                HtmlLink _XDatePickerCSS = new HtmlLink();
                _XDatePickerCSS.ID = "XDatePickerCSS";
                _XDatePickerCSS.Href = "~/Style/DatePicker.css";
                _XDatePickerCSS.Attributes.Add("rel", "stylesheet");
                _XDatePickerCSS.Attributes.Add("type", "text/css");
                Page.Header.Controls.Add(_XDatePickerCSS);
            }
            ClientScriptManager cs = Page.ClientScript;
            if (!cs.IsClientScriptIncludeRegistered("XDatePickerScript"))
            {
                cs.RegisterClientScriptInclude("XDatePickerScript", Page.ResolveClientUrl("~/Scripts/DatePicker.js"));
            }

            #region 日期控件
            if (!cs.IsClientScriptIncludeRegistered("XDateTimePicker"))
            {
                // Emits a startup script under the key XDateTimePicker that defines two global
                // arrays: MDefWeek from the seven UIStrings entries Week1Short to Week7Short, and
                // MDefMonth from Month1 to Month12. Each name is wrapped in double quotes and
                // separated by commas, with no comma after the last.
                UIStrings str = new UIStrings();
                StringBuilder sb = new StringBuilder();
                
                sb.Append("var MDefWeek = new Array(");
                for (int i = 1; i <= 7; i++)
                {
                    sb.Append("\"");
                    sb.Append(str[string.Format("Week{0}Short", i)]);
                    sb.Append("\"");
                    if (i != 7) { sb.Append(","); }
                }
                sb.AppendLine(");");
                sb.Append("var MDefMonth = new Array(");
                for (int i = 1; i <= 12; i++)
                {
                    sb.Append("\"");
                    sb.Append(str[string.Format("Month{0}", i)]);
                    sb.Append("\"");
                    if (i != 12) { sb.Append(","); }
                }
                sb.AppendLine(");");
                cs.RegisterStartupScript(GetType(), "XDateTimePicker", sb.ToString(), true);
            }
            #endregion

            base.OnPreRender(e);
        }
        #endregion
        #region 参数及方法
        /// <summary>
        /// Only the first query parameter bound to BeginDate and the first bound to EndDate are
        /// used, and later ones with the same binding are ignored. Each writes its date, formatted
        /// by Helper.DateToStringL, into the DefaultValue of the same-named entry in parameters, so
        /// that entry must exist. With no bound parameters nothing changes.
        /// </summary>
        public void ApplayParameterValue(ParameterCollection parameters)
        { 
            bool begin = false;
            bool end = false;
            foreach(QueryParameter qp in QueryParameters)
            { 
                if (!begin && qp.ParameterUIBindType == QueryParameterUIBindType.BeginDate)
                {
                    begin = true;
                    parameters[qp.Name].DefaultValue = Helper.DateToStringL(BeginDate);
                }
                if (!end && qp.ParameterUIBindType == QueryParameterUIBindType.EndDate)
                {
                    end = true;
                    parameters[qp.Name].DefaultValue = Helper.DateToStringL(EndDate);
                }
            }
        }
        [DefaultValue("")]
        [Category("")]
        public PeriodPickerType PeriodPickerType
        {
            get
            {
                // Unset ViewState falls back to Month. The type check also sends a stored value of
                // another type to that fallback.
                object obj = ViewState["PeriodPickerType"];
                if (obj is PeriodPickerType) { return (PeriodPickerType)obj; }
                return PeriodPickerType.Month;
            }
            set { ViewState["PeriodPickerType"] = value; }
        }
        [DefaultValue("")]
        [Category("")]
        public int Year
        {
            get
            {
                object obj = ViewState["Year"];
                if (obj is int) { return (int)obj; }
                // Year, Quarter and Month fall back to today's values on each read while unset.
                // The fallback is never stored, so it moves with the calendar.
                return DateTime.Today.Year;
            }
            set { ViewState["Year"] = value; }
        }
        [DefaultValue("")]
        [Category("")]
        public int Quarter
        {
            get
            {
                object obj = ViewState["Quarter"];
                if (obj is int) { return (int)obj; }
                // Quarter of today's month: month 5 gives (5-1)/3+1 = 2, and month 12 gives 4.
                return ((DateTime.Today.Month - 1) / 3) + 1;
            }
            set { ViewState["Quarter"] = value; }
        }
        [DefaultValue("")]
        [Category("")]
        public int Month
        {
            get
            {
                object obj = ViewState["Month"];
                if (obj is int) { return (int)obj; }
                return DateTime.Today.Month;
            }
            set { ViewState["Month"] = value; }
        }
        [DefaultValue("")]
        [Category("")]
        public int MonthFirstDay
        {
            get
            {
                object obj = ViewState["MonthFirstDay"];
                if (obj is int) { return (int)obj; }
                // Day of the month on which every period starts and ends. RegularBeginDate and
                // RegularEndDate apply it.
                return 20;
            }
            set { ViewState["MonthFirstDay"] = value; }
        }
        [DefaultValue("")]
        [Category("")]
        public int FinanceMonthOffset
        {
            get
            {
                object obj = ViewState["FinanceMonthOffset"];
                if (obj is int) { return (int)obj; }
                // Months added to 1 January of Year before the period is laid out. The default of
                // -1 starts the year at the previous December.
                return -1;
            }
            set { ViewState["FinanceMonthOffset"] = value; }
        }
        [Browsable(false)]
        public DateTime BeginDate
        {
            get
            {
                // Worked example with Year Y, type Month, Month 3, offset -1 and day 20: 1 January
                // of Y moves back to 1 December of Y-1, then 2 months on to 1 February of Y, and
                // adding 19 days gives 20 February.
                if (PeriodPickerType != PeriodPickerType.Period)
                {
                    DateTime dt = new DateTime(Year, 1, 1, 0, 0, 0);
                    dt = dt.AddMonths(FinanceMonthOffset);
                    if (PeriodPickerType == PeriodPickerType.Quarter)
                    { dt = dt.AddMonths((Quarter - 1) * 3); }
                    if (PeriodPickerType == PeriodPickerType.Month)
                    { dt = dt.AddMonths(Month - 1); }
                    return RegularBeginDate(dt, MonthFirstDay);
                }
                return DateFrom;
            }
            set
            {
                ViewState["BeginDate"] = value;
            }
        }
        private DateTime DateFrom
        {
            get
            {
                // Read only in Period mode. While unset it returns the current date and time with
                // the time of day, unlike the midnight values the other modes produce.
                object obj = ViewState["BeginDate"];
                if (obj is DateTime) { return (DateTime)obj; }
                return DateTime.Now;
            }
        }
        private DateTime DateTo
        {
            get
            {
                object obj = ViewState["EndDate"];
                if (obj is DateTime) { return (DateTime)obj; }
                return DateTime.Now;
            }
        }
        [Browsable(false)]
        public DateTime EndDate
        {
            get
            {
                // Same base as BeginDate, moved one whole period further (a year, Quarter*3 months
                // or Month months), so a period ends where the next one begins. With type Year,
                // Year Y, offset -1 and day 20, the range runs from 20 December of Y-1 to 20
                // December of Y.
                if (PeriodPickerType != PeriodPickerType.Period)
                {
                    DateTime dt = new DateTime(Year, 1, 1, 0, 0, 0);
                    dt = dt.AddMonths(FinanceMonthOffset);
                    if (PeriodPickerType == PeriodPickerType.Year)
                    { dt = dt.AddYears(1); }
                    if (PeriodPickerType == PeriodPickerType.Quarter)
                    { dt = dt.AddMonths(Quarter * 3); }
                    if (PeriodPickerType == PeriodPickerType.Month)
                    { dt = dt.AddMonths(Month); }
                    return RegularEndDate(dt, MonthFirstDay);
                }
                return DateTo;
            }
            set
            {
                ViewState["EndDate"] = value;
            }
        }
        /// <summary>
        /// date is always the first of a month here. A day that fits the month gives that day, so
        /// day 20 adds 19 days. A day past the month's end, such as 31 in a 30-day month, gives the
        /// first of the next month. A day of 0 or below lands in the previous month.
        /// </summary>
        private DateTime RegularBeginDate(DateTime date, int day)
        {
            if (day > DateTime.DaysInMonth(date.Year, date.Month))
            {
                return date.AddMonths(1);
            }
            else
            {
                return date.AddDays(day - 1);
            }
        }
        /// <summary>
        /// Applies the same rule as RegularBeginDate to the end boundary.
        /// </summary>
        private DateTime RegularEndDate(DateTime date, int day)
        {
            if (day > DateTime.DaysInMonth(date.Year, date.Month))
            {
                return date.AddMonths(1);
            }
            else
            {
                return date.AddDays(day - 1);
            }
        }
        #endregion
        #region 页面生成
        /// <summary>
        /// Builds a fresh control tree on each render. Element ids are UniqueID plus a suffix, and
        /// LoadPostData reads the form fields back under those same suffixes.
        /// </summary>
        protected override void Render(HtmlTextWriter writer)
        {
            UIStrings str = new UIStrings();
            Table table = new Table();
            table.Rows.Add(new TableRow());
            table.Rows[0].Cells.Add(new TableCell());
            table.Rows[0].Cells.Add(new TableCell());
            table.Rows[0].Cells.Add(new TableCell());
            DropDownList ddlPeriodPickerType = new DropDownList();
            table.Rows[0].Cells[0].Controls.Add(ddlPeriodPickerType);
            // The type dropdown takes the control's own UniqueID, so its posted value arrives under
            // postDataKey. Its option values 0 to 3 must match the PeriodPickerType enum values,
            // because LoadPostData casts the number directly.
            ddlPeriodPickerType.ID = UniqueID;
            ddlPeriodPickerType.Items.Add(new ListItem(str["PeriodPickerType.Month"], "0"));
            ddlPeriodPickerType.Items.Add(new ListItem(str["PeriodPickerType.Quarter"], "1"));
            ddlPeriodPickerType.Items.Add(new ListItem(str["PeriodPickerType.Year"], "2"));
            ddlPeriodPickerType.Items.Add(new ListItem(str["PeriodPickerType.Period"], "3"));
            ddlPeriodPickerType.Items[0].Selected = PeriodPickerType == PeriodPickerType.Month;
            ddlPeriodPickerType.Items[1].Selected = PeriodPickerType == PeriodPickerType.Quarter;
            ddlPeriodPickerType.Items[2].Selected = PeriodPickerType == PeriodPickerType.Year;
            ddlPeriodPickerType.Items[3].Selected = PeriodPickerType == PeriodPickerType.Period;

            // All fields are rendered in every mode and only hidden, so they all post back, and
            // LoadPostData updates Year, Quarter and Month even while the current type ignores
            // them.
            TextBox txtYear = new TextBox();
            table.Rows[0].Cells[1].Controls.Add(txtYear);
            txtYear.ID = UniqueID + "_y";
            txtYear.Width = 80;
            txtYear.Text = Year.ToString();
            txtYear.CssClass = "SchBox";
            DropDownList ddlQuarter = new DropDownList();
            table.Rows[0].Cells[1].Controls.Add(ddlQuarter);
            ddlQuarter.ID = UniqueID + "_q";
            ddlQuarter.Items.Add(new ListItem(str["Quarter1"], "1"));
            ddlQuarter.Items.Add(new ListItem(str["Quarter2"], "2"));
            ddlQuarter.Items.Add(new ListItem(str["Quarter3"], "3"));
            ddlQuarter.Items.Add(new ListItem(str["Quarter4"], "4"));
            // Quarter must be 1 to 4 and Month 1 to 12, because these lists hold exactly four and
            // twelve items and any other value indexes out of range.
            ddlQuarter.Items[Quarter - 1].Selected = true;
            DropDownList ddlMonth = new DropDownList();
            table.Rows[0].Cells[1].Controls.Add(ddlMonth);
            ddlMonth.ID = UniqueID + "_m";
            ddlMonth.Items.Add(new ListItem(str["Month1"], "1"));
            ddlMonth.Items.Add(new ListItem(str["Month2"], "2"));
            ddlMonth.Items.Add(new ListItem(str["Month3"], "3"));
            ddlMonth.Items.Add(new ListItem(str["Month4"], "4"));
            ddlMonth.Items.Add(new ListItem(str["Month5"], "5"));
            ddlMonth.Items.Add(new ListItem(str["Month6"], "6"));
            ddlMonth.Items.Add(new ListItem(str["Month7"], "7"));
            ddlMonth.Items.Add(new ListItem(str["Month8"], "8"));
            ddlMonth.Items.Add(new ListItem(str["Month9"], "9"));
            ddlMonth.Items.Add(new ListItem(str["Month10"], "10"));
            ddlMonth.Items.Add(new ListItem(str["Month11"], "11"));
            ddlMonth.Items.Add(new ListItem(str["Month12"], "12"));
            ddlMonth.Items[Month - 1].Selected = true;
            TextBox txtDateFrom = new TextBox();
            table.Rows[0].Cells[1].Controls.Add(txtDateFrom);
            txtDateFrom.ID = UniqueID + "_df";
            // Outside Period mode BeginDate and EndDate are the computed range, so switching to
            // Period in the browser starts the boxes from it. In Period mode they show the stored
            // dates, or today.
            txtDateFrom.Text = BeginDate.ToString("yyyy-MM-dd");
            txtDateFrom.CssClass = "SchBox";
            txtDateFrom.Width = 90;
            // The handler relies on MShowDateSelector being defined on the page. The image paths
            // are relative to the page URL, not resolved like the script include, so they depend
            // on the page's folder depth.
            txtDateFrom.Attributes.Add("onclick", "MShowDateSelector(this,event,'CN','../Images/DatePicker/',false);this.blur();");
            txtDateFrom.Attributes.Add("XSubType", "date");
            txtDateFrom.Style.Add("border-width", "1px");
            txtDateFrom.Style.Add("background-image", "url(../Images/DatePicker/BIMG.gif)");
            txtDateFrom.Style.Add("background-repeat", "no-repeat");
            txtDateFrom.Style.Add("background-position", "right center");
            txtDateFrom.Style.Add("cursor", "hand");

            TextBox txtDateTo = new TextBox();
            table.Rows[0].Cells[1].Controls.Add(txtDateTo);
            txtDateTo.ID = UniqueID + "_dt";
            txtDateTo.Text = EndDate.ToString("yyyy-MM-dd");
            txtDateTo.CssClass = "SchBox";
            txtDateTo.Width = 90;
            txtDateTo.Attributes.Add("onclick", "MShowDateSelector(this,event,'CN','../Images/DatePicker/',false);this.blur();");
            txtDateTo.Attributes.Add("XSubType", "date");
            txtDateTo.Style.Add("border-width", "1px");
            txtDateTo.Style.Add("background-image", "url(../Images/DatePicker/BIMG.gif)");
            txtDateTo.Style.Add("background-repeat", "no-repeat");
            txtDateTo.Style.Add("background-position", "right center");
            txtDateTo.Style.Add("cursor", "hand");

            // The table is built inside Render and never added to Controls, so this button raises
            // no server Click event. Clicking it only submits the form, and the new values arrive
            // through LoadPostData.
            Button btnSubmit = new Button();
            table.Rows[0].Cells[1].Controls.Add(btnSubmit);
            btnSubmit.ID = UniqueID + "_u";
            btnSubmit.Text = str["Web.Controls.PeriodPicker.UpdateButton"];
            btnSubmit.CssClass = "SchBtn";

            // One block per option value 0 to 3 toggles the other fields by their client ids. It
            // shows the same fields as the switch below, so the first render and a client-side
            // change agree: Month shows year and month, Quarter shows year and quarter, Year shows
            // only the year, and Period shows only the two dates.
            string scriptPeriodPickerType = "if(this.value==0){" +
                txtYear.ClientID + ".style.display='';" +
                ddlQuarter.ClientID + ".style.display='none';" +
                ddlMonth.ClientID + ".style.display='';" +
                txtDateFrom.ClientID + ".style.display='none';" +
                txtDateTo.ClientID + ".style.display='none'}";
            scriptPeriodPickerType += "if(this.value==1){" +
                txtYear.ClientID + ".style.display='';" +
                ddlQuarter.ClientID + ".style.display='';" +
                ddlMonth.ClientID + ".style.display='none';" +
                txtDateFrom.ClientID + ".style.display='none';" +
                txtDateTo.ClientID + ".style.display='none'}";
            scriptPeriodPickerType += "if(this.value==2){" +
                txtYear.ClientID + ".style.display='';" +
                ddlQuarter.ClientID + ".style.display='none';" +
                ddlMonth.ClientID + ".style.display='none';" +
                txtDateFrom.ClientID + ".style.display='none';" +
                txtDateTo.ClientID + ".style.display='none'}";
            scriptPeriodPickerType += "if(this.value==3){" +
                txtYear.ClientID + ".style.display='none';" +
                ddlQuarter.ClientID + ".style.display='none';" +
                ddlMonth.ClientID + ".style.display='none';" +
                txtDateFrom.ClientID + ".style.display='';" +
                txtDateTo.ClientID + ".style.display=''}";
            ddlPeriodPickerType.Attributes.Add("OnChange", scriptPeriodPickerType);
            // Sets the initial hiding for the stored type. A type outside the four cases leaves
            // every field visible.
            switch (PeriodPickerType)
            {
                case PeriodPickerType.Month:
                    ddlQuarter.Style.Add(HtmlTextWriterStyle.Display, "none");
                    txtDateFrom.Style.Add(HtmlTextWriterStyle.Display, "none");
                    txtDateTo.Style.Add(HtmlTextWriterStyle.Display, "none");
                    break;
                case PeriodPickerType.Quarter:
                    ddlMonth.Style.Add(HtmlTextWriterStyle.Display, "none");
                    txtDateFrom.Style.Add(HtmlTextWriterStyle.Display, "none");
                    txtDateTo.Style.Add(HtmlTextWriterStyle.Display, "none");
                    break;
                case PeriodPickerType.Year:
                    ddlQuarter.Style.Add(HtmlTextWriterStyle.Display, "none");
                    ddlMonth.Style.Add(HtmlTextWriterStyle.Display, "none");
                    txtDateFrom.Style.Add(HtmlTextWriterStyle.Display, "none");
                    txtDateTo.Style.Add(HtmlTextWriterStyle.Display, "none");
                    break;
                case PeriodPickerType.Period:
                    txtYear.Style.Add(HtmlTextWriterStyle.Display, "none");
                    ddlQuarter.Style.Add(HtmlTextWriterStyle.Display, "none");
                    ddlMonth.Style.Add(HtmlTextWriterStyle.Display, "none");
                    break;
            }
            // Only the table is written. The WebControl's own attributes and style are never
            // rendered, since base rendering is not called.
            table.RenderControl(writer);
        }
        #endregion
        /// <summary>
        /// The type field must be present and numeric, because int.Parse throws otherwise. The
        /// other fields keep their previous values when missing or unparsable, and so does a year
        /// at either end of the calendar or past it, whose dates, moved by the finance offset and
        /// the period, would not exist.
        /// </summary>
        bool IPostBackDataHandler.LoadPostData(string postDataKey, System.Collections.Specialized.NameValueCollection postCollection)
        {
            // Any integer casts without error, even outside the four enum members. For such a
            // type, BeginDate and EndDate both return the offset year start adjusted by
            // MonthFirstDay, so the range is empty.
            PeriodPickerType = (PeriodPickerType)int.Parse(postCollection[postDataKey]);
            int temp;
            if (int.TryParse(postCollection[postDataKey + "_y"], out temp) && temp > DateTime.MinValue.Year && temp < DateTime.MaxValue.Year)
            {
                Year = temp;
            }
            if (int.TryParse(postCollection[postDataKey + "_q"], out temp))
            {
                Quarter = temp;
            }
            if (int.TryParse(postCollection[postDataKey + "_m"], out temp))
            {
                Month = temp;
            }
            DateTime tempDT;
            if (DateTime.TryParse(postCollection[postDataKey + "_df"], out tempDT))
            {
                // Stored under the BeginDate and EndDate keys even outside Period mode. The
                // getters read them back only when the type is Period.
                BeginDate = tempDT;
            }
            if (DateTime.TryParse(postCollection[postDataKey + "_dt"], out tempDT))
            {
                EndDate = tempDT;
            }
            return true;
        }

        /// <summary>
        /// LoadPostData returns true on every post, which makes the framework call this method. It
        /// raises no event.
        /// </summary>
        void IPostBackDataHandler.RaisePostDataChangedEvent()
        {
        }
    }
}
