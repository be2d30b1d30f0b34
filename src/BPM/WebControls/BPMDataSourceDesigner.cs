/*
 * Design-time support for BPMDataSource: it reports that the control can be configured and its
 * schema refreshed, and it exposes one DefaultView through a cached BPMDesignerDataSourceView.
 * DataSource casts the designed Component, so this designer must be attached to a BPMDataSource.
 */
using System;
using System.Web.UI.Design;

using BPM.Client;
using BPM.Client.Data.Common;
using System.Data;

namespace BPM.WebControls
{
    public class BPMDataSourceDesigner : DataSourceDesigner
    {
        private BPMDesignerDataSourceView _view;

        internal BPMDataSource DataSource
        {
            get
            {
                return ((BPMDataSource)Component);
            }
        }

        public override bool CanConfigure
        {
            get
            {
                return true;
            }
        }

        public override bool CanRefreshSchema
        {
            get
            {
                return true;
            }
        }
        //未实现
        public override void Configure()
        {
        }

        /// <summary>
        /// A null or empty name means DefaultView. The comparison ignores case, so "defaultview"
        /// also matches, and any other name gets null. The view is created once, with the spelling
        /// of the first accepted request.
        /// </summary>
        public override DesignerDataSourceView GetView(string viewName)
        {
            if (string.IsNullOrEmpty(viewName))
            {
                viewName = "DefaultView";
            }
            if (!string.Equals(viewName, "DefaultView", StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }
            if (_view == null)
            {
                _view = new BPMDesignerDataSourceView(this, viewName);
            }          
            return _view;
        }

        public override string[] GetViewNames()
        {
            return new string[] { "DefaultView" };
        }

        public override void RefreshSchema(bool preferSilent)
        { 
            
        }
        
        /// <summary>
        /// Builds a fixed table of three string columns without looking at the control's settings.
        /// It returns a new table on each call, so a caller can change it freely.
        /// </summary>
        internal DataTable LoadSchema()
        {
            DataTable dt = new DataTable("aaa");
            dt.Columns.Add(new DataColumn("MyCol1", typeof(string)));
            dt.Columns.Add(new DataColumn("MyCol2", typeof(string)));
            dt.Columns.Add(new DataColumn("MyCol3", typeof(string)));
            return dt;
        }
    }
}
