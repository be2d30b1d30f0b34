/*
 * Runs BPMDataSource selects against the sample PostgreSQL database and checks both the page of
 * rows and the total row count that come back. Each test sets the data source name, command and
 * parameters, then goes through Select. Select asks for the DefaultView through IDataSource,
 * passing a start row and a page size, and keeps the DataView that the view hands to its callback.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using BPM.WebControls;
using Xunit;

namespace BPM.WebControls.Tests
{
    // Needs the sample database of example/sample.sql (example/run creates it).
    public class DataSourceTests
    {
        private static DataView Select(BPMDataSource dataSource, int startRowIndex, int maximumRows, out int totalRowCount)
        {
            DataSourceSelectArguments arguments = new DataSourceSelectArguments(startRowIndex, maximumRows);
            arguments.RetrieveTotalRowCount = true;
            // Stays null if the view never calls the callback.
            DataView rows = null;
            ((IDataSource)dataSource).GetView("DefaultView").Select(arguments, data => rows = (DataView)data);
            totalRowCount = arguments.TotalRowCount;
            return rows;
        }

        [Fact]
        public void QuerySelectsOnePageWithItsParameterAndTheTotalCount()
        {
            BPMDataSource dataSource = new BPMDataSource();
            dataSource.BPMDataSourceName = "BPMSample";
            dataSource.SelectCommandType = BPMDataSourceCommandType.Query;
            dataSource.SelectCommand = "SELECT id, customer FROM orders WHERE customer = @customer ORDER BY id";
            dataSource.SelectParameters.Add("customer", "Globex");
            int total;
            // Start 2 with at most 3 rows: of the 10 Globex rows in id order, the third to fifth
            // come back, while the total still counts all 10.
            DataView rows = Select(dataSource, 2, 3, out total);
            Assert.Equal(10, total);
            Assert.Equal(new object[] { 7, 10, 13 }, new[] { rows[0]["id"], rows[1]["id"], rows[2]["id"] });
            Assert.Equal(3, rows.Count);
        }

        [Fact]
        public void ReportCallsTheFunctionWithItsParameters()
        {
            BPMDataSource dataSource = new BPMDataSource();
            dataSource.BPMDataSourceName = "BPMSample";
            dataSource.SelectCommand = "order_report";
            dataSource.SelectParameters.Add("begindate", TypeCode.DateTime, "2026-09-01");
            dataSource.SelectParameters.Add("enddate", TypeCode.DateTime, "2026-10-01");
            int total;
            // Start 1 with at most 2 rows gives the second and third of the 6 rows in the period;
            // the total counts all 6.
            DataView rows = Select(dataSource, 1, 2, out total);
            Assert.Equal(6, total);
            Assert.Equal(new object[] { 13, 14 }, new[] { rows[0]["id"], rows[1]["id"] });
            Assert.Equal(2, rows.Count);
        }
    }
}
