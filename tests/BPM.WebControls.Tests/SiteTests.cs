/*
 * Integration tests that send real HTTP requests to the example site and check its rendered HTML,
 * its redirects and its exported spreadsheet. All requests go through one HttpClient that does not
 * follow redirects, and Body fails the test on any status other than OK. PostBack copies the
 * hidden state fields from the HTML of the previous response, so each step of a test must post
 * from the page the last step returned. Ids pulls the first-column numbers out of a named table,
 * and the tests compare them with string ranges built by Range.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using NPOI.HSSF.UserModel;
using NPOI.HSSF.Util;
using NPOI.SS.UserModel;
using Xunit;

namespace BPM.WebControls.Tests
{
    // Through the example site in its host, which the test command (tests/run) starts with
    // example/run on 127.0.0.1:$PORT.
    public class SiteTests
    {
        /// <summary>
        /// The port comes from PORT and falls back to 8080 when it is unset; the trailing slash
        /// lets paths be appended directly.
        /// </summary>
        private static readonly string Site = "http://127.0.0.1:" + (Environment.GetEnvironmentVariable("PORT") ?? "8080") + "/";
        /// <summary>
        /// Shared by all tests. Redirects are turned off so that the past-the-end page test can see
        /// the Redirect status and the Location header itself.
        /// </summary>
        private static readonly HttpClient Client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });

        private static string Body(HttpResponseMessage response)
        {
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            // Blocks on the async read; every test here runs synchronously.
            return response.Content.ReadAsStringAsync().Result;
        }

        private static string Get(string path)
        {
            return Body(Client.GetAsync(Site + path).Result);
        }

        // Posts the page's form back as a browser does: its hidden state fields and the given ones.
        private static HttpResponseMessage PostBack(string html, string path, params string[] fields)
        {
            // Matches only hidden inputs whose names start with two underscores and whose
            // attributes come in the order type, name, id, value. Values are HTML-decoded so that
            // the posted state equals what the server wrote.
            Dictionary<string, string> form = Regex.Matches(html, "type=\"hidden\" name=\"(__\\w+)\" id=\"\\w+\" value=\"([^\"]*)\"").Cast<Match>()
                .ToDictionary(m => m.Groups[1].Value, m => WebUtility.HtmlDecode(m.Groups[2].Value));
            // fields is read as name, value pairs. A given name overwrites a hidden field of the
            // same name, which is how __EVENTTARGET and __EVENTARGUMENT get set, and an odd count
            // throws IndexOutOfRangeException.
            for (int i = 0; i < fields.Length; i += 2)
            {
                form[fields[i]] = fields[i + 1];
            }
            return Client.PostAsync(Site + path, new FormUrlEncodedContent(form)).Result;
        }

        private static string[] Ids(string html, string grid)
        {
            // Cuts the HTML from the grid's id attribute to the next closing table tag. If the
            // grid is missing, IndexOf returns -1 and Substring throws.
            string table = html.Substring(html.IndexOf("id=\"" + grid + "\""));
            table = table.Substring(0, table.IndexOf("</table>"));
            // Only rows whose first cell holds nothing but digits are counted, so other rows in
            // the table are left out.
            return Regex.Matches(table, "<tr>\\s*<td>(\\d+)</td>").Cast<Match>().Select(m => m.Groups[1].Value).ToArray();
        }

        private static string[] Range(int first, int count)
        {
            // For example, Range(12, 6) gives the strings 12 through 17.
            return Enumerable.Range(first, count).Select(i => i.ToString()).ToArray();
        }

        [Fact]
        public void QueryGridShowsTheFirstPageAndTheTotal()
        {
            string html = Get("Default.aspx");
            // 30 rows in pages of 10, so the first page shows ids 1 to 10 and the pager reads 1/3.
            Assert.Equal(Range(1, 10), Ids(html, "QueryGrid"));
            Assert.Contains("<a class=\"total\">&nbsp;30&nbsp;</a><a class=\"pages\">&nbsp;1/3&nbsp;</a>", html);
        }

        [Fact]
        public void PeriodPickerPostbacksChooseTheReportRows()
        {
            string html = Get("Default.aspx");
            Assert.Contains("<link id=\"XDatePickerCSS\" href=\"Style/DatePicker.css\"", html);
            Assert.Contains("<script src=\"Scripts/DatePicker.js\"", html);
            Assert.Contains("var MDefMonth = new Array(\"January\",", html);
            // Period type 1 with year 2026 and quarter 3 is expected to select report rows 1 to
            // 15.
            html = Body(PostBack(html, "Default.aspx", "Period", "1", "Period_y", "2026", "Period_q", "3"));
            Assert.Equal(Range(1, 15), Ids(html, "ReportGrid"));
            // Type 3 with an explicit from and to date narrows the rows to ids 12 to 17, and the
            // from date is written back into its field.
            html = Body(PostBack(html, "Default.aspx", "Period", "3", "Period_df", "2026-09-01", "Period_dt", "2026-10-01"));
            Assert.Equal(Range(12, 6), Ids(html, "ReportGrid"));
            Assert.Contains("value=\"2026-09-01\" name=\"Period_df\"", html);
            // Inside a user control (a naming container) the fields post under the control's UniqueID.
            html = Body(PostBack(html, "Default.aspx", "Part$Period", "3", "Part$Period_df", "2026-08-01"));
            // Only the from date is posted here, and it comes back under the prefixed name.
            Assert.Contains("value=\"2026-08-01\" name=\"Part$Period_df\"", html);
        }

        [Fact]
        public void QuickSearchPostbacksFilterTheQueryInBothModes()
        {
            // A quick search on customer Acme; the expected ids are the multiples of 3 up to 30.
            string html = Body(PostBack(Get("Default.aspx"), "Default.aspx", "__EVENTTARGET", "Search", "__EVENTARGUMENT", "sch", "Search", "", "Search_pn", "customer", "Search_sv", "Acme"));
            Assert.Equal(Enumerable.Range(1, 10).Select(i => (i * 3).ToString()), Ids(html, "QueryGrid"));
            // Switching to advanced mode renders a field for each parameter bound to that mode,
            // including title.
            html = Body(PostBack(html, "Default.aspx", "__EVENTTARGET", "Search", "__EVENTARGUMENT", "showadvsch", "Search", "", "Search_pn", "customer", "Search_sv", "Acme"));
            Assert.Contains("name=\"Search__title\"", html);
            // Search__customer is posted empty, which drops the earlier Acme filter. Title Order 2
            // then gives 11 matches, and the first page of 10 shows 2 and 20 to 28.
            html = Body(PostBack(html, "Default.aspx", "__EVENTTARGET", "Search", "__EVENTARGUMENT", "advsch", "Search", "", "Search__customer", "", "Search__title", "Order 2"));
            Assert.Equal(new[] { "2" }.Concat(Range(20, 9)), Ids(html, "QueryGrid"));
            Assert.Contains("<a class=\"total\">&nbsp;11&nbsp;</a>", html);
            // The search inside Part keeps its own state: its advanced field posts under
            // Part$Search__title and is rendered back with the posted value.
            html = Body(PostBack(html, "Default.aspx", "__EVENTTARGET", "Part$Search", "__EVENTARGUMENT", "showadvsch", "Part$Search", "", "Part$Search__title", "Order 2"));
            Assert.Contains("value=\"Order 2\" name=\"Part$Search__title\"", html);
        }

        [Fact]
        public void NavigateBarShowsThePageOfTheQueryAndRedirectsPastTheEnd()
        {
            // page=2 in the query string selects rows 11 to 20. Other parameters such as x are
            // kept in the pager links and the custom-page box, in either order.
            string html = Get("Default.aspx?x=1&page=2");
            Assert.Equal(Range(11, 10), Ids(html, "QueryGrid"));
            Assert.Contains("&nbsp;2/3&nbsp;", html);
            Assert.Matches("<a class=\"num\" href=\"http://[^\"]*/Default.aspx\\?(x=1&amp;page=3|page=3&amp;x=1)\">3</a>", html);
            Assert.Matches("name=\"custompage\" onKeyDown=\"[^\"]*/Default.aspx\\?x=1&amp;page=", html);
            // Page 9 is past the last of 3 pages, so the site redirects to page 3 instead of
            // rendering it.
            HttpResponseMessage past = Client.GetAsync(Site + "Default.aspx?page=9").Result;
            Assert.Equal(HttpStatusCode.Redirect, past.StatusCode);
            Assert.EndsWith("/Default.aspx?page=3", past.Headers.Location.ToString());
        }

        [Fact]
        public void ExportStreamsThePageOfTheQueryAsXls()
        {
            // Posting the export button's name and caption triggers the export. The page query
            // string decides which page is exported, so the sheet holds rows 11 to 20.
            HttpResponseMessage response = PostBack(Get("Default.aspx?page=2"), "Default.aspx?page=2", "ExportButton", "Export to Excel");
            Assert.Equal("application/vnd.ms-excel", response.Content.Headers.ContentType.MediaType);
            HSSFWorkbook workbook = new HSSFWorkbook(response.Content.ReadAsStreamAsync().Result);
            ISheet sheet = workbook.GetSheet("QueryData");
            // Row 0 holds the column names, and every cell, numbers and dates included, is read as
            // a string.
            Assert.Equal(new[] { "id", "title", "customer", "amount", "created" }, sheet.GetRow(0).Cells.Select(c => c.StringCellValue));
            Assert.Equal(HSSFColor.Blue.Index, sheet.GetRow(0).GetCell(0).CellStyle.FillForegroundColor);
            Assert.Equal(new[] { "11", "Order 11", "Initech", "115.50", "2026-08-29 09:00:00" }, sheet.GetRow(1).Cells.Select(c => c.StringCellValue));
            // LastRowNum is zero-based, so the header plus ten data rows gives 10.
            Assert.Equal(10, sheet.LastRowNum);
        }

        [Fact]
        public void LinksOpenTheirFormWindows()
        {
            string html = Get("Default.aspx");
            // The link title is URL-encoded into the script call, with spaces as +, and its quotes
            // are HTML-encoded.
            Assert.Contains("<a id=\"Post\" onclick=\"PostLink_OpenPopupWnd(this.href,&#39;Purchase+Order&#39;,200,0,850,745);return false;\" href=\"Form.aspx\">", html);
            Assert.Contains("<a id=\"Agent\" onclick=\"PostLink_OpenPopupWnd(this.href,&#39;Purchase+Order&#39;,200,0,850,745);return false;\"", html);
            Assert.Contains("<a id=\"Open\" onclick=\"FormLink_OpenPopupWnd(this.href,&#39;?md=Process&amp;pn=Purchase+Order&amp;owner=Sales&amp;tid=5&amp;pid=7&amp;did=0f8fad5b-d9cb-469f-a165-70867728950e&#39;,200,0,850,745);return false;\"", html);
            Assert.Contains("<a id=\"Process\" onclick=\"ProcessLink_OpenPopupWnd(this.href,&#39;5&#39;,&#39;7&#39;,200,0,850,745);return false;\"", html);
            Assert.Contains("<a id=\"Read\" onclick=\"ReadLink_OpenPopupWnd(this.href,&#39;5&#39;,200,0,850,745);return false;\" href=\"Form.aspx?md=Read\">", html);
            // Each link type's script opens its own named window.
            foreach (string window in new[] { "'PostFormWnd'", "'BPMFormWnd'", "'ProcessFormWnd'", "'ReadFormWnd'" })
            {
                Assert.Contains(window, html);
            }
            // Form.aspx echoes its query string, which shows that the task id reaches the form.
            Assert.Contains("<span id=\"query\">?md=Read&amp;tid=5</span>", Get("Form.aspx?md=Read&tid=5"));
        }

        [Fact]
        public void ReadLinkScriptJoinsTheTaskToTheHrefsQuery()
        {
            // Lazily takes the function text up to the first newline followed by four spaces and a
            // closing brace, so it depends on how the function is indented.
            string script = Regex.Match(Get("Default.aspx"), "function ReadLink_OpenPopupWnd[\\s\\S]*?\\n    }").Value;
            // Requires node on the PATH. The script is fed in through stdin, with window.open
            // stubbed to record the URLs it is given.
            Process node = Process.Start(new ProcessStartInfo("node", "-") { RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false });
            node.StandardInput.Write("var opened = [], window = { open: function (url) { opened.push(url); return null; } };\n" + script +
                "\nReadLink_OpenPopupWnd('Form.aspx?md=Read', '5', 0, 0, 1, 1); ReadLink_OpenPopupWnd('Form.aspx', '5', 0, 0, 1, 1); console.log(opened.join(' '));");
            node.StandardInput.Close();
            // The task id is appended with & when the href already has a query and with ? when it
            // has none.
            Assert.Equal("Form.aspx?md=Read&tid=5 Form.aspx?tid=5", node.StandardOutput.ReadToEnd().Trim());
        }

        [Fact]
        public void PageFrameStylesheetAndTabs()
        {
            string html = Get("Default.aspx");
            Assert.Contains("<link href=\"Style/Site.css\" rel=\"stylesheet\" type=\"text/css\" />", html);
            Assert.Contains("<form method=\"post\" action=\"Default.aspx\" id=\"MainForm\">", html);
            Assert.Contains("background-image:url(Images/TabItemBgOn.jpg); background-repeat: no-repeat; background-position: center bottom; width: 91px;", html);
            Assert.Contains("<a href='Default.aspx' class=\"E\">Orders</a>", html);
            Assert.Contains("<a href='Form.aspx' class=\"F\">Form</a>", html);
            // The tab background image must actually be served, not just referenced.
            Assert.Equal(HttpStatusCode.OK, Client.GetAsync(Site + "Images/TabItemBgOn.jpg").Result.StatusCode);
        }

        [Fact]
        public void DropColorShowsColouredOptions()
        {
            string html = Get("Default.aspx");
            // Each option carries its back colour as an inline style, and the Green option's
            // colour renders as Lime.
            Assert.Matches("<option value=\"r\" style=\"background-color:Red;\">\\s*Red\\s*</option><option value=\"g\" style=\"background-color:Lime;\">\\s*Green", html);
        }
    }
}
