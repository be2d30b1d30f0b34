/*
 * Two static helpers: one formats dates, and one points app-relative URLs at a sub-site named in
 * configuration.
 */
using System;

namespace BPM.WebControls
{
    public class Helper
    {
        public static string DateToStringL(DateTime date)
        {
            // DateTime.MinValue stands for no date and gives null rather than a formatted
            // first-year date.
            if (date == DateTime.MinValue)
            {
                return null;
            }
            else
            {
                return date.ToString("yyyy-MM-dd HH:mm:ss", new System.Globalization.CultureInfo(1033));
            }
        }

        public static string AppSiteToGlobalSite(string url)
        {
            if (!string.IsNullOrEmpty(url))
            {
                url = url.Trim();
            }
            if (!string.IsNullOrEmpty(url) && url.StartsWith("~"))
            {
                string appName = System.Web.Configuration.WebConfigurationManager.AppSettings["BPMSubSiteName"];
                if (appName != null)
                {
                    appName = appName.Trim();
                }
                if (!string.IsNullOrEmpty(appName))
                {
                    // Substring(1) keeps the slash after the tilde, so with BPMSubSiteName "bpm",
                    // "~/Images/a.gif" becomes "~/bpm/Images/a.gif". Without the setting the URL
                    // is only trimmed.
                    url = string.Format("~/{0}{1}", appName, url.Substring(1));
                }
            }
            return url;
        }
    }
}
