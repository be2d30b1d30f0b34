<%@ Page Language="C#" %>
<%-- Stand-in for the product's form pages: shows the query string that a link opened it with. --%>
<!DOCTYPE html>
<html>
<head><title>Form</title></head>
<body>
    <p>Opened with: <span id="query"><%= Server.HtmlEncode(Request.Url.Query) %></span></p>
</body>
</html>
