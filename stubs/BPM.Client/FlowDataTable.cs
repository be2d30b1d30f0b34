// Stand-in for the product's client library (BPM.Client): the rows that DataSourceManager.Load returns.
using System.Data;

namespace BPM.Client
{
    public class FlowDataTable
    {
        private readonly DataTable _table;

        internal FlowDataTable(DataTable table)
        {
            _table = table;
        }

        public DataTable ToDataTable()
        {
            return _table;
        }
    }
}
