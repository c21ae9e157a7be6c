<%@ Control Language="C#" AutoEventWireup="true" Inherits="LanvoLix.AboutDialog" %>
<div style="margin-top: 20px; padding: 10px; border-top: 1px solid #ccc; font-size: small">
    <asp:Image ID="Image1" runat="server" ImageUrl="~/Images/Info.png" />
    <asp:Label ID="Label2" runat="server" Text="About" Font-Bold="true" /><br />
    <asp:Label ID="Label3" runat="server" Text="Product:" /> <asp:Label ID="lblProduct" runat="server" /><br />
    <asp:Label ID="Label4" runat="server" Text="Version:" /> <asp:Label ID="lblVersion" runat="server" /><br />
    <asp:Label ID="Label5" runat="server" Text="Copyright:" /> <asp:Label ID="lblCopyRight" runat="server" /><br />
    <asp:Label ID="Label6" runat="server" Text="Greets callers with the agent's own recording" /><br />
    <asp:Label ID="Label7" runat="server" Text="when a queue call reaches the agent." /><br />
    <asp:Label ID="Label8" runat="server" Text="Recordings are made by calling the" />
    <asp:Label ID="Label9" runat="server" Text="AgentGreeting call flow" />
    <asp:Label ID="Label11" runat="server" Text="from the agent's extension." />
</div>
