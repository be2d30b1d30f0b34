/*
 * Runs the select of a BPMDataSource. It turns the owner's SelectParameters into BPM parameters,
 * opens a BPMConnection and asks DataSourceManager.Load for one page of rows plus the total record
 * count. Because the view reports paging and total-row-count support, the data-bound control
 * passes StartRowIndex and MaximumRows in and reads TotalRowCount back for its pager.
 */
using System.Collections;
using System.Data.SqlClient;
using System.Data;
using System.Web;
using System.Web.Caching;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Security.Permissions;
using System.Security;
using BPM.Client;
using BPM.Client.Data.Common;

namespace BPM.WebControls
{
    public class BPMDataSourceView : DataSourceView
    {
        private BPMDataSource _owner;
        private HttpContext _context;

        public BPMDataSourceView(BPMDataSource owner, string name, HttpContext context)
            : base(owner, name)
        {
            _owner = owner;
            _context = context;
        }

        protected override IEnumerable ExecuteSelect(DataSourceSelectArguments arguments)
        {
            BPMDBParameterCollection bpmdbparams = _owner.CreateBPMDBParameters(_owner.SelectParameters);
            FlowDataTable fdt = null;
            int iRecordCount = 0;
            BPMConnection conn = new BPMConnection();
            try
            {
                conn.WebOpen();
                // A MaximumRows of 0 means no page size was asked for, so 9999999 rows are
                // requested instead; e.g. StartRowIndex 20 with MaximumRows 10 asks for rows 20 to
                // 29.
                fdt = DataSourceManager.Load(conn, this._owner.BPMDataSourceName, this._owner.BPMSelectCommandType, this._owner.SelectCommand,bpmdbparams,this._owner.ClientCursor,
                    arguments.StartRowIndex, (0 == arguments.MaximumRows) ? 9999999 : arguments.MaximumRows, out iRecordCount);
            }
            finally
            {
                // Closing in finally releases the connection even when Load throws; the exception
                // then leaves ExecuteSelect.
                conn.Close();
            }
            if (this.CanPage)
            {
                arguments.AddSupportedCapabilities(DataSourceCapabilities.Page);
            }
            if (this.CanRetrieveTotalRowCount)
            {
                arguments.AddSupportedCapabilities(DataSourceCapabilities.RetrieveTotalRowCount);
            }
            // The returned table already holds only the requested page, so its rows start at 0,
            // and TotalRowCount carries the full count.
            arguments.StartRowIndex = 0;
            arguments.TotalRowCount = iRecordCount;
            return new DataView(fdt.ToDataTable());
        }

        public override bool CanPage
        {
            get
            {
                return true;
            }
        }

        public override bool CanRetrieveTotalRowCount
        {
            get { return true; }
        }
    }
}
