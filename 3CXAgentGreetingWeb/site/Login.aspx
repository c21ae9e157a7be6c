<%@ Page Language="C#" AutoEventWireup="false" Inherits="_3CXAgentGreetingWeb.Login" %>
<%@ Register TagPrefix="lv" TagName="LoginDialog" Src="~/LanvoLix/LoginDialog.ascx" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>3CX Agent Greeting - Log in</title></head>
<body style="font-family: sans-serif">
    <form runat="server">
        <%-- The page's load runs when the dialog raises page_load. --%>
        <lv:LoginDialog ID="LoginDialog" runat="server" Onpage_load="Page_Load" />
    </form>
</body>
</html>
