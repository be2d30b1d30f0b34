/*
 * Unit tests for small helpers and components: date formatting and path mapping in Helper, the
 * UniqueID of BPMForm inside a naming container, query-string editing in UrlBuilder, and DropItem
 * with its type converter. Each test builds its object directly and checks the values, with no
 * page or server.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Web.UI;
using BPM.WebControls;
using CustomComponents;
using Xunit;

namespace BPM.WebControls.Tests
{
    public class UtilityTests
    {
        [Fact]
        public void DateToStringLWritesAFixedFormatAndNullForNoDate()
        {
            Assert.Equal("2026-03-04 05:06:07", Helper.DateToStringL(new DateTime(2026, 3, 4, 5, 6, 7)));
            // DateTime.MinValue stands for no date and maps to null rather than to a string.
            Assert.Null(Helper.DateToStringL(DateTime.MinValue));
        }

        [Fact]
        public void AppSiteToGlobalSitePutsTheSubSiteAfterTheTilde()
        {
            // Surrounding spaces are trimmed and the sub-site is inserted after the tilde; a
            // rooted path without ~ comes back unchanged.
            Assert.Equal("~/sub/Images/a.gif", Helper.AppSiteToGlobalSite(" ~/Images/a.gif "));
            Assert.Equal("/Images/a.gif", Helper.AppSiteToGlobalSite("/Images/a.gif"));
        }

        [Fact]
        public void BPMFormInsideAnotherNamingContainerIsFrm()
        {
            UserControl container = new UserControl();
            container.ID = "Part";
            BPMForm form = new BPMForm();
            form.ID = "MainForm";
            container.Controls.Add(form);
            // Even inside the Part container, the form's UniqueID is frm, without the container's
            // prefix.
            Assert.Equal("frm", form.UniqueID);
        }

        [Fact]
        public void UrlBuilderEditsTheQueryAndThePage()
        {
            UrlBuilder url = new UrlBuilder("http://127.0.0.1/app/List.aspx?page=2&Sort=name&flag&data=YQ==");
            // Values keep their trailing = padding, and a key with no = reads as an empty string.
            Assert.Equal("YQ==", url.QueryString["data"]);
            url.QueryString.Remove("data");
            Assert.Equal("List.aspx", url.PageName);
            Assert.Equal("2", url.QueryString["page"]);
            Assert.Equal(string.Empty, url.QueryString["flag"]);
            url.QueryString["page"] = "3";
            // Removing sort in lower case also drops the Sort key, so key lookups ignore case.
            url.QueryString.Remove("sort");
            url.PageName = "Other.aspx";
            // The rebuilt URL uses the new page name and the edited query; flag, which has an
            // empty value, does not appear in it.
            Assert.Equal("http://127.0.0.1/app/Other.aspx?page=3", url.ToString());

        }

        [Fact]
        public void DropItemJoinsBothPiecesAndItsConverterMakesItemsFromText()
        {
            TypeConverter converter = TypeDescriptor.GetConverter(typeof(DropItem));
            // Both empty text and the type name convert to a new DropItem, and a DropItem converts
            // to its type name. Converting anything that is not a DropItem to a string throws
            // ArgumentException.
            Assert.IsType<DropItem>(converter.ConvertFrom(""));
            Assert.IsType<DropItem>(converter.ConvertFrom("DropItem"));
            Assert.Equal("DropItem", converter.ConvertToString(new DropItem()));
            Assert.Throws<ArgumentException>(() => converter.ConvertTo("x", typeof(string)));
            DropItem item = new DropItem("Red", "r", Color.Red);
            item.URL = "~/a.aspx";
            // The constructor sets Text, Value and BackColor in that order, and URL keeps the ~
            // path as it was given.
            Assert.Equal(new object[] { "Red", "r", Color.Red, "~/a.aspx" }, new object[] { item.Text, item.Value, item.BackColor, item.URL });
        }
    }
}
