/*
 * Unit tests that drive QuickSearch and PeriodPicker directly, without a page, by calling
 * IPostBackDataHandler.LoadPostData with hand-built form collections. They then read the results
 * back, either through ApplayParameterValue on a ParameterCollection or through the controls'
 * properties. Posted keys are the control ID plus suffixes, and for QuickSearch the event target
 * and argument choose what it does with them. The PeriodPicker tests also check how the period
 * type, the finance month offset and the first day of the month shape the computed begin and end
 * dates.
 */
using System;
using System.Collections.Specialized;
using System.Web.UI;
using System.Web.UI.WebControls;
using BPM.Client.Data.Common;
using BPM.WebControls;
using Xunit;

namespace BPM.WebControls.Tests
{
    public class SearchControlTests
    {
        /// <summary>
        /// Builds a collection with one null-valued entry for each name the tests use and lets the
        /// control fill it. Entries the control has no value for stay null, which the title check
        /// after the first postback relies on.
        /// </summary>
        private static ParameterCollection Apply(QuickSearch search)
        {
            ParameterCollection parameters = new ParameterCollection();
            parameters.Add("customer", null);
            parameters.Add("title", null);
            parameters.Add("created", null);
            search.ApplayParameterValue(parameters);
            return parameters;
        }

        [Fact]
        public void QuickSearchKeepsPostedValuesAndFillsTheBoundParameters()
        {
            QuickSearch search = new QuickSearch();
            search.ID = "qs";
            // customer is bound to both modes and title only to the advanced mode, so a quick
            // search can set customer, but title reaches the collection only through an advanced
            // search.
            search.QueryParameters.Add(new QueryParameter { Name = "customer", ParameterUIBindType = QueryParameterUIBindType.QuickSearch | QueryParameterUIBindType.AdvancedSearch });
            search.QueryParameters.Add(new QueryParameter { Name = "title", ParameterUIBindType = QueryParameterUIBindType.AdvancedSearch });
            IPostBackDataHandler handler = search;

            // Quick search: argument sch, with qs_pn naming the parameter and qs_sv giving its
            // value; the empty qs entry stands for the control's own posted field.
            handler.LoadPostData("qs", new NameValueCollection { { "__EVENTTARGET", "qs" }, { "__EVENTARGUMENT", "sch" }, { "qs", "" }, { "qs_pn", "customer" }, { "qs_sv", "Acme" } });
            ParameterCollection parameters = Apply(search);
            Assert.Equal("Acme", parameters["customer"].DefaultValue);
            Assert.Null(parameters["title"].DefaultValue);

            // showadvsch only switches the display mode and posts no values; the later asserts
            // expect customer's earlier value to survive it.
            handler.LoadPostData("qs", new NameValueCollection { { "__EVENTTARGET", "qs" }, { "__EVENTARGUMENT", "showadvsch" }, { "qs", "" } });
            Assert.Equal(QuickSearch.QuickSearchDisplayModel.AdvancedSearch, search.DisplayModel);

            // Advanced-search fields post under the ID, a double underscore and the parameter
            // name; after advsch the control goes back to quick-search mode.
            handler.LoadPostData("qs", new NameValueCollection { { "__EVENTTARGET", "qs" }, { "__EVENTARGUMENT", "advsch" }, { "qs", "" }, { "qs__title", "Order 1" } });
            Assert.Equal(QuickSearch.QuickSearchDisplayModel.QuickSearch, search.DisplayModel);
            parameters = Apply(search);
            // customer was not posted in this round, so its value still comes from the first quick
            // search: posted values are kept across postbacks on the same instance.
            Assert.Equal("Acme", parameters["customer"].DefaultValue);
            Assert.Equal("Order 1", parameters["title"].DefaultValue);
        }

        [Fact]
        public void PeriodPickerDatesFollowTheTypeFromTheFinanceYearAndTheFirstDay()
        {
            // With no type set, the picker works by month, and the asserts expect the period to
            // turn on day 20: the month period ends on day 20 of month 3 and begins on day 20 of
            // month 2.
            PeriodPicker picker = new PeriodPicker();
            picker.Year = 2024;
            picker.Month = 3;
            picker.Quarter = 1;
            Assert.Equal(new DateTime(2024, 2, 20), picker.BeginDate);
            Assert.Equal(new DateTime(2024, 3, 20), picker.EndDate);
            // The quarter type spans three months back from the same end, so the begin crosses
            // into the previous year.
            picker.PeriodPickerType = PeriodPickerType.Quarter;
            Assert.Equal(new DateTime(2023, 12, 20), picker.BeginDate);
            Assert.Equal(new DateTime(2024, 3, 20), picker.EndDate);
            picker.PeriodPickerType = PeriodPickerType.Year;
            // With the first day set to 31, the year period begins on the 31st of the previous
            // December.
            picker.MonthFirstDay = 31;
            Assert.Equal(new DateTime(2023, 12, 31), picker.BeginDate);
            // November has no 31st: the end moves to the first of December.
            picker.FinanceMonthOffset = -2;
            Assert.Equal(new DateTime(2024, 12, 1), picker.EndDate);
        }

        [Fact]
        public void PeriodPickerTakesAPostedPeriodAndFillsTheBoundParameters()
        {
            PeriodPicker picker = new PeriodPicker();
            picker.ID = "pp";
            // The bind types, not the names, decide that the picker's begin and end dates go to
            // these two parameters.
            picker.QueryParameters.Add(new QueryParameter { Name = "begindate", ParameterUIBindType = QueryParameterUIBindType.BeginDate });
            picker.QueryParameters.Add(new QueryParameter { Name = "enddate", ParameterUIBindType = QueryParameterUIBindType.EndDate });
            ((IPostBackDataHandler)picker).LoadPostData("pp", new NameValueCollection { { "pp", "3" }, { "pp_y", "2025" }, { "pp_df", "2026-09-01" }, { "pp_dt", "2026-10-01" } });
            // In the posted data, type 3 in the pp field selects the explicit dates in pp_df and
            // pp_dt, and pp_y sets Year. The dates land in DefaultValue as strings in the full
            // date-and-time form.
            ParameterCollection parameters = new ParameterCollection();
            parameters.Add("begindate", null);
            parameters.Add("enddate", null);
            picker.ApplayParameterValue(parameters);
            Assert.Equal("2026-09-01 00:00:00", parameters["begindate"].DefaultValue);
            Assert.Equal("2026-10-01 00:00:00", parameters["enddate"].DefaultValue);
            // Year comes from pp_y even though the posted dates lie in a later year.
            Assert.Equal(2025, picker.Year);
            // A year that no date has is not taken.
            ((IPostBackDataHandler)picker).LoadPostData("pp", new NameValueCollection { { "pp", "2" }, { "pp_y", "0" } });
            Assert.Equal(2025, picker.Year);
        }
    }
}
