/*
 * Supplies design-time sample data and schema for a BPMDataSource in the designer. Both come from
 * the owner designer's LoadSchema, which is called again on each request; when it returns null,
 * the base class's default data is used and no schema is reported. The capability flags report
 * paging and total row count, as the runtime view does, and no sorting, inserting, updating or
 * deleting.
 */
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI.Design;
using System.Web.UI.WebControls;
using BPM.Client;

namespace BPM.WebControls
{
    public class BPMDesignerDataSourceView : DesignerDataSourceView
    {
        private BPMDataSourceDesigner _owner;

        public BPMDesignerDataSourceView(BPMDataSourceDesigner owner, string viewName) : base(owner, viewName)
        {
            this._owner = owner;
        }

        public override IEnumerable GetDesignTimeData(int minimumRows, out bool isSampleData)
        {
            DataTable table = this._owner.LoadSchema();
            if (table != null)
            {
                isSampleData = true;
                // CreateSampleDataTable fills a table with made-up values for the schema's
                // columns, and GetDesignTimeDataSource returns at least minimumRows rows of it;
                // isSampleData tells the designer these are not real values.
                return DesignTimeData.GetDesignTimeDataSource(DesignTimeData.CreateSampleDataTable(new DataView(table), true), minimumRows);
            }
            return base.GetDesignTimeData(minimumRows, out isSampleData);
        }

        public override bool CanDelete
        {
            get
            {
                return false;
            }
        }

        public override bool CanInsert
        {
            get
            {
                return false;
            }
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
            get
            {
                return true;
            }
        }

        public override bool CanSort
        {
            get
            {
                return false;
            }
        }

        public override bool CanUpdate
        {
            get
            {
                return false;
            }
        }

        public override IDataSourceViewSchema Schema
        {
            get
            {
                DataTable table = this._owner.LoadSchema();
                if (table == null)
                {
                    return null;
                }
                // Wraps the loaded table's columns as the view's schema.
                return new DataSetViewSchema(table);
            }
        }
    }
}
