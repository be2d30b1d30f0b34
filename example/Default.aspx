<%@ Page Language="C#" %>
<%@ Import Namespace="BPM.Client.Data.Common" %>
<%@ Register TagPrefix="uc" TagName="Part" Src="~/Part.ascx" %>
<!DOCTYPE html>
<script runat="server">
    // Both controls' QueryParameters are not kept in view state: they are set on every request.
    protected void Page_Load(object sender, EventArgs e)
    {
        // BPMDataSource parses no inner markup: its parameters are added here.
        ReportData.SelectParameters.Add("begindate", TypeCode.DateTime, null);
        ReportData.SelectParameters.Add("enddate", TypeCode.DateTime, null);
        foreach (string name in new[] { "all", "customer", "title" })
        {
            QueryData.SelectParameters.Add(name, TypeCode.String, null);
        }

        Period.QueryParameters.Add(new QueryParameter { Name = "begindate", DisplayName = "From", ParameterUIBindType = QueryParameterUIBindType.BeginDate });
        Period.QueryParameters.Add(new QueryParameter { Name = "enddate", DisplayName = "To", ParameterUIBindType = QueryParameterUIBindType.EndDate });
        Period.ApplayParameterValue(ReportData.SelectParameters);

        Search.QueryParameters.Add(new QueryParameter { Name = "all" });
        Search.QueryParameters.Add(new QueryParameter { Name = "customer", DisplayName = "Customer", Description = "part of the name", ParameterUIBindType = QueryParameterUIBindType.QuickSearch | QueryParameterUIBindType.AdvancedSearch });
        Search.QueryParameters.Add(new QueryParameter { Name = "title", FriendlyName = "Title", Description = "part of the title", ParameterUIBindType = QueryParameterUIBindType.QuickSearch | QueryParameterUIBindType.AdvancedSearch });
        Search.ApplayParameterValue(QueryData.SelectParameters);

        // The query's grid shows the page that the bar chooses; the bar counts all the rows.
        Pager.InitState();
        DataSourceSelectArguments arguments = new DataSourceSelectArguments(Pager.StartRowIndex, Pager.PageSize);
        arguments.RetrieveTotalRowCount = true;
        ((IDataSource)QueryData).GetView("DefaultView").Select(arguments, delegate(IEnumerable rows) { QueryGrid.DataSource = rows; });
        QueryGrid.DataBind();
        Pager.ItemCount = arguments.TotalRowCount;
    }

    // Set before the link tracks its view state, so the PostLink is not saved there.
    protected void Agent_Init(object sender, EventArgs e)
    {
        Agent.PostLink = Post;
    }

    protected void ExportButton_Click(object sender, EventArgs e)
    {
        Excel.Export(Pager.StartRowIndex, Pager.PageSize);
    }
</script>
<html>
<head runat="server">
    <title>BPM.WebControls example</title>
    <bpm:CSSLink ID="SiteCss" runat="server" CSSPath="~/Style/Site.css" />
</head>
<body>
    <bpm:BPMForm ID="MainForm" runat="server">
        <bpm:TabControl ID="Tabs" runat="server" SelectedIndex="0">
            <bpm:TabItem Text="Orders" URL="~/Default.aspx" />
            <bpm:TabItem Text="Form" URL="~/Form.aspx" />
        </bpm:TabControl>

        <h2>Report</h2>
        <bpm:PeriodPicker ID="Period" runat="server" />
        <bpm:BPMDataSource ID="ReportData" runat="server" BPMDataSourceName="BPMSample" SelectCommandType="Report" SelectCommand="order_report"/>
        <%-- Without view state the grids are bound on every request, to the parameters of that request. --%>
        <asp:GridView ID="ReportGrid" runat="server" DataSourceID="ReportData" CssClass="Grid" EnableViewState="false" />

        <h2>Orders</h2>
        <bpm:QuickSearch ID="Search" runat="server" />
        <bpm:BPMDataSource ID="QueryData" runat="server" BPMDataSourceName="BPMSample" SelectCommandType="Query"
            SelectCommand="SELECT id, title, customer, amount, created FROM orders
                WHERE (@all IS NULL OR title ILIKE '%' || @all || '%' OR customer ILIKE '%' || @all || '%')
                AND (@customer IS NULL OR customer ILIKE '%' || @customer || '%')
                AND (@title IS NULL OR title ILIKE '%' || @title || '%') ORDER BY id"/>
        <asp:GridView ID="QueryGrid" runat="server" CssClass="Grid" EnableViewState="false" />
        <bpm:NavigateBar ID="Pager" runat="server" CssClass="Pager" PageSize="10" />
        <asp:Button ID="ExportButton" runat="server" Text="Export to Excel" OnClick="ExportButton_Click" />
        <bpm:DataSourceToExcel ID="Excel" runat="server" DataSourceID="QueryData" />

        <h2>In a user control</h2>
        <uc:Part ID="Part" runat="server" />

        <h2>Forms</h2>
        <bpm:PostLink ID="Post" runat="server" NavigateUrl="~/Form.aspx" ProcessName="Purchase Order">Post</bpm:PostLink>
        <bpm:AgentLink ID="Agent" runat="server" NavigateUrl="~/Form.aspx" OnInit="Agent_Init">Post as agent</bpm:AgentLink>
        <bpm:FormLink ID="Open" runat="server" NavigateUrl="~/Form.aspx" FormLinkType="Process" ProcessName="Purchase Order"
            OwnerPosition="Sales" TaskID="5" ProcStepID="7" DraftID="0f8fad5b-d9cb-469f-a165-70867728950e">Open form</bpm:FormLink>
        <bpm:ProcessLink ID="Process" runat="server" NavigateUrl="~/Form.aspx" TaskID="5" ProcStepID="7">Process</bpm:ProcessLink>
        <bpm:ReadLink ID="Read" runat="server" NavigateUrl="~/Form.aspx?md=Read" TaskID="5">Read</bpm:ReadLink>

        <h2>Colours</h2>
        <cc:DropColor ID="Colours" runat="server">
            <cc:DropItem Text="Red" Value="r" BackColor="Red" />
            <cc:DropItem Text="Green" Value="g" BackColor="#00FF00" />
            <cc:DropItem Text="Blue" Value="b" BackColor="Blue" />
        </cc:DropColor>
    </bpm:BPMForm>
</body>
</html>
