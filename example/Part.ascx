<%@ Control Language="C#" %>
<%@ Import Namespace="BPM.Client.Data.Common" %>
<%-- A user control is a naming container: the controls in it post their fields as Part$Period, Part$Search. --%>
<script runat="server">
    protected void Page_Load(object sender, EventArgs e)
    {
        Search.QueryParameters.Add(new QueryParameter { Name = "title", FriendlyName = "Title", ParameterUIBindType = QueryParameterUIBindType.QuickSearch | QueryParameterUIBindType.AdvancedSearch });
    }
</script>
<bpm:PeriodPicker ID="Period" runat="server" />
<bpm:QuickSearch ID="Search" runat="server" />
