/*
 * Renders a pager bar with an item count, first/previous/next/last links, a window of numbered
 * pages and a box for typing a page number. InitState reads the current page from the "page" query
 * parameter. Every link is the request URL with that parameter replaced, built by one shared
 * UrlBuilder. Call InitState and set PageSize before setting ItemCount, because the ItemCount
 * setter checks the page against the total at that moment.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;

namespace BPM.WebControls
{
    [ToolboxData("<{0}:NavigateBar runat=server></{0}:NavigateBar>")]
    [DefaultProperty("Text")]
    public class NavigateBar : WebControl
    {
        [DefaultValue(""), Localizable(true), Bindable(true),
        Category("Appearance")]
        public string Text
        {
            get
            {
                String s = (String)ViewState["Text"];
                return ((s == null) ? String.Empty : s);
            }

            set
            {
                ViewState["Text"] = value;
            }
        }

        private int _itemcount = 1;

        public int ItemCount
        {
            get { return _itemcount; }
            set 
            {
                _itemcount = value;
                // Redirects to the last page when the requested one is past the end. For example,
                // 25 items at 10 per page with page=5 sends the browser to page=3.
                if (CurPage > TotalPages)
                {
                    if (_builder == null)
                    {
                        _builder = new UrlBuilder(Page);
                    }
                    _builder.QueryString["page"] = TotalPages.ToString();
                    Page.Response.Redirect(_builder.ToString());
                }
            }
        }

        private int _pagesize = 10;

        public int PageSize
        {
            get { return _pagesize; }
            set
            {
                // Zero would make TotalPages divide by zero, so it falls back to the default of
                // 10.
                if (value == 0)
                {
                    _pagesize = 10;
                }
                else
                {
                    _pagesize = value;
                }
            }
        }

        private int _curpage = 1;

        public int CurPage
        {
            get { return _curpage; }
            set 
            { 
                _curpage = value;
                if (_curpage < 1)
                {
                    _curpage = 1;
                }
            }
        }

        public int StartRowIndex
        {
            get
            {
                // Zero-based first row of the current page: page 3 with 10 per page gives 20.
                int index = (CurPage - 1) * PageSize;
                if (index <= 0)
                {
                    index = 0;
                }
                return index;
            }
        }

        private int _showpages = 10;

        public int ShowPages 
        {
            get { return _showpages; }
            set { _showpages = value; }
        }

        //总页数
        private int TotalPages
        {
            get 
            { 
                // Ceiling division: 25 items at 10 per page gives 2 + 1 = 3 pages. No items still
                // counts as one page, so the bar shows 1/1.
                int total = (ItemCount / PageSize) + ((ItemCount % PageSize == 0) ? 0:1);
                if (total == 0)
                {
                    total = 1;
                }
                return total;
            }
        }

        public void InitState()
        {
            int page;
            if (!int.TryParse(Page.Request.QueryString["page"], out page))
            {
                page = 1;
            }
            CurPage = page;
        }

        protected override void RenderContents(HtmlTextWriter output)
        {
            output.Write("aaaaa");
        }

        protected override void Render(HtmlTextWriter writer)
        {
            writer.Write("<div class=\"" + CssClass + "\">");
            RenderA(writer, "total", "&nbsp;" + ItemCount + "&nbsp;", null);


            RenderA(writer, "pages", "&nbsp;" + this.CurPage + "/" + TotalPages + "&nbsp;", null);
            //最前一页
            if (CurPage >= 4)
            {
                RenderA(writer, "redirect", "|&lsaquo;", GetHRef(1));
            }
            //前一页
            if (CurPage >= 2)
            {
                RenderA(writer, "redirect", "&lsaquo;&lsaquo;", GetHRef(CurPage - 1));
            }
            // The window starts two pages before the current one. It then shifts back so it ends
            // at the last page when fewer than ShowPages pages remain. With 12 pages, ShowPages 10
            // and CurPage 8, start is 6, only 7 pages are left, so start becomes 3 and pages 3 to
            // 12 are shown.
            int start = CurPage - 2;
            if (start < 1)
            {
                start = 1;
            }
            if (TotalPages - start + 1 < ShowPages)
            {
                start = TotalPages - ShowPages + 1;
            }
            // The shift can go below 1 when there are fewer pages than ShowPages. For example, 5
            // pages gives 5 - 10 + 1 = -4, so start is clamped to 1 and the loop stops after page
            // 5.
            if (start < 1)
            {
                start = 1;
            }
            for (int i = 0; i < ShowPages; i++)
            {
                int page = start + i;
                if (page > TotalPages)
                {
                    break;
                }
                if (page == CurPage)
                {
                    RenderA(writer, "curpage", page.ToString(), null);
                }
                else
                {
                    RenderA(writer, "num", page.ToString(), GetHRef(page));
                }
            }
            //下一页
            if (CurPage < TotalPages)
            {
                RenderA(writer, "redirect", "&rsaquo;&rsaquo;", GetHRef(CurPage + 1));
            }
            //最后一页
            if (TotalPages - CurPage >= (ShowPages - 3))
            {
                // Shown only when at least ShowPages - 3 pages follow the current one. With 10
                // shown pages, page 5 of 12 qualifies (7 left) but page 6 does not.
                RenderA(writer, "redirect", "&rsaquo;|", GetHRef(TotalPages));
            }
            #region custompage
            // The typed number is appended to a URL that already ends in "?" or "&". The URL is
            // JavaScript-encoded for the single-quoted script string, then attribute-encoded for
            // the double-quoted attribute. Enter navigates, and return false keeps the form from
            // posting.
            writer.Write("<a class=\"pages\" style=\"padding: 0px\"><input class=\"pinput\" type=\"text\" name=\"custompage\" onKeyDown=\"if(event.keyCode==13) {window.location='" 
                + HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(GetHRefNoPage())) + "page='+this.value; return false;}\"></a>");
            #endregion
            writer.Write("</div>");
        }

        private void RenderA(HtmlTextWriter writer, string cssClass, string text, string href)
        {
            // A null href yields a plain anchor used as a label. The text is written as given, so
            // callers pass ready HTML such as &nbsp;.
            writer.Write("<a");
            if (!string.IsNullOrEmpty(cssClass))
            {
                writer.Write(" class=\"" + cssClass + "\"");
            }
            if (!string.IsNullOrEmpty(href))
            {
                writer.Write(" href=\"" + HttpUtility.HtmlAttributeEncode(href) + "\"");
            }
            writer.Write(">");
            writer.Write(text);
            writer.Write("</a>");
        }

        private UrlBuilder _builder;

        //得到一个<a>的href值
        private string GetHRef(int page)
        {
            // The builder is shared with GetHRefNoPage and the ItemCount setter, and each call
            // overwrites its page value before producing the URL. On any failure the link renders
            // without an href.
            try
            {
                if (_builder == null)
                {
                    _builder = new UrlBuilder(Page);
                }
                _builder.QueryString["page"] = page.ToString();
                return _builder.ToString();
            }
            catch
            {
                return string.Empty;
            }
        }

        private string GetHRefNoPage()
        {
            try
            {
                if (_builder == null)
                {
                    _builder = new UrlBuilder(Page);
                }
                _builder.QueryString.Remove("page");
                string ret = _builder.ToString();

                // Picks the separator for the "page=" that the script appends: "?" when no
                // parameters remain, "&" otherwise.
                if (_builder.QueryString.Count == 0)
                {
                    return ret + "?";
                }
                else
                {
                    return ret + "&";
                }
            }
            catch
            {
                return string.Empty;
            }
        }
    }
}
