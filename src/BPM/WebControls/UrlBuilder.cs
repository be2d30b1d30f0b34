/*
 * A UriBuilder that keeps the query string as an editable key/value dictionary. The string, Uri
 * and Page constructors parse the existing query into it, while the other constructors start with
 * an empty dictionary. ToString writes the dictionary back into Query before returning the
 * absolute URI, and Navigate redirects the current response there.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace BPM.WebControls
{
    public class UrlBuilder : UriBuilder
    {
        /// <summary>
        /// StringDictionary stores keys in lower case, so parameter names come back lower-cased in
        /// the rebuilt query.
        /// </summary>
        private StringDictionary _queryString;

        public StringDictionary QueryString
        {
            get 
            {
                if (_queryString == null)
                {
                   _queryString = new StringDictionary();
                }
                return _queryString;
            }
        }

        /// <summary>
        /// The text after the last slash: "/app/list.aspx" gives "list.aspx", and setting
        /// "edit.aspx" turns the path into "/app/edit.aspx".
        /// </summary>
        public string PageName
        {
            get
            {
                string path = this.Path;
                return path.Substring(path.LastIndexOf("/") + 1);
            }
            set
            {
                string path = this.Path;
                path = path.Substring(0, path.LastIndexOf("/"));
                this.Path = path + "/" + value;
            }
        }
        #region 构造函数

        public UrlBuilder()
            : base()
        {
        }

        public UrlBuilder(string uri)
            : base(uri)
        {
            PopulateQueryString();
        }

        public UrlBuilder(Uri uri)
            : base(uri)
        {
            PopulateQueryString();
        }

        public UrlBuilder(string schemeName, string hostName)
            : base(schemeName, hostName)
        {
        }

        public UrlBuilder(string scheme, string host, int portNumber)
            : base(scheme, host, portNumber)
        {
        }

        public UrlBuilder(string scheme, string host, int port, string pathValue)
            : base(scheme, host, port, pathValue)
        {
        }

        public UrlBuilder(string scheme, string host, int port, string path, string extraValue)
            : base(scheme, host, port, path, extraValue)
        {
        }

        /// <summary>
        /// Starts from the full URL of the current request, query included.
        /// </summary>
        public UrlBuilder(Page page) : base(page.Request.Url.AbsoluteUri)
        {
            PopulateQueryString();
        }
        #endregion


        /// <summary>
        /// Declared with new, so only calls through a UrlBuilder reference run UpdateQuery. A call
        /// through UriBuilder or object returns the URI without the dictionary's changes.
        /// </summary>
        public new string ToString()
        {
            UpdateQuery();
            return Uri.AbsoluteUri;
        }

        public void Navigate()
        {
            // Without an argument the response is ended after the redirect.
            _Navigate(true);
        }

        public void Navigate(bool endResponse)
        {
            _Navigate(endResponse);
        }

        private void _Navigate(bool endResponse)
        {
            string url = ToString();
            HttpContext.Current.Response.Redirect(url, endResponse);
        }

        /// <summary>
        /// 从Request.Url中读取所有的url参数，并存到_queryString Collection中
        /// </summary>
        private void PopulateQueryString()
        {
            // UriBuilder.Query includes the leading "?", which Substring(1) strips below. An empty
            // query leaves the dictionary unset, and the property creates it when first read.
            string query = this.Query;
            if (query == string.Empty || query == null)
            {
                return;
            }
            if (this._queryString == null)
            {
                this._queryString = new StringDictionary();
            }
            this._queryString.Clear();

            query = query.Substring(1);
            string[] rawQueryCollection = query.Split('&');
            foreach (string keyvalue in rawQueryCollection)
            {
                // Values are kept as they appear in the URL, without decoding. A part with no "="
                // gets an empty value, which UpdateQuery later drops.
                string[] keyandvalue = keyvalue.Split(new char[] { '=' }, 2);
                // A key that appears more than once keeps its last value. Only the first "="
                // separates key from value; a later "=" stays in the value.
                this._queryString[keyandvalue[0]] = keyandvalue.Length > 1 ? keyandvalue[1] : string.Empty;
            }
        }

        /// <summary>
        ///  根据_queryString的最新值设置Uri.Query属性
        /// </summary>
        private void UpdateQuery()
        {
            int count = QueryString.Count;
            if (count == 0)
            {
                Query = string.Empty;
                return;
            }
            // Keys and Values enumerate the same table, so pKeys[i] and pValues[i] belong
            // together. The order follows the dictionary, not the original URL.
            string[] pKeys = new string[count];
            string[] pValues = new string[count];
            string[] pPairs = new string[count];
            _queryString.Keys.CopyTo(pKeys, 0);
            _queryString.Values.CopyTo(pValues, 0);
            int pairCount = 0;
            for (int i = 0; i < count; i++)
            {
                string value = pValues[i];
                if (value != null)
                {
                    value = value.Trim();
                }
                // Empty or blank values are dropped: a = "1", b = " ", c = "x " gives a=1&c=x, in
                // dictionary order.
                if (string.IsNullOrEmpty(value))
                {
                    continue;
                }
                pPairs[pairCount] = (pKeys[i] + "=" + value);
                pairCount++;
            }
            // Only the first pairCount entries of pPairs are filled, so only those are joined.
            Query = string.Join("&", pPairs, 0, pairCount);
        }
    }
}
