using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace BPM.WebControls
{
    public class BPMForm : HtmlForm
    {
        #region ctor
        public BPMForm()
        {
        }
        #endregion

        #region Properties
        public override string UniqueID
        {
            get
            {
                // When the form's naming container is the page itself, the base UniqueID is used;
                // otherwise a fixed id is returned so that it carries no naming container prefix.
                if (NamingContainer == Page)
                    return base.UniqueID;

                // The fixed "frm" id must stay unique, so only one such form can sit inside a
                // naming container on a page.
                return "frm";
            }
        }
        #endregion
    }
}
