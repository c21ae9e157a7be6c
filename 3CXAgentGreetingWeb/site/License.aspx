<%@ Page Language="C#" AutoEventWireup="true" Inherits="_3CXAgentGreetingWeb.License" %>
<%@ Register TagPrefix="fl" TagName="WebLicensingControl" Src="~/FenriTia/Web/Licensing/UI/WebLicensingControl.ascx" %>
<%@ Register TagPrefix="lv" TagName="AboutDialog" Src="~/LanvoLix/AboutDialog.ascx" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>3CX Agent Greeting - License</title></head>
<body style="font-family: sans-serif">
    <form runat="server">
        <asp:ScriptManager runat="server" EnablePartialRendering="false" />
        <p><a href="AgentGreetingSettings.aspx">Greeting settings</a> | <a href="Contact.aspx">Recordings</a> | <a href="Login.aspx?logout=true">Log out</a></p>
        <fl:WebLicensingControl ID="webLicensingControl" runat="server" />
        <lv:AboutDialog runat="server" />
        <asp:UpdatePanel ID="upMsgBox" runat="server" UpdateMode="Conditional">
            <ContentTemplate>
                <dx:ASPxPopupControl ID="pcMsgBox" runat="server">
                    <dx:ASPxImage ID="iIcon" runat="server" />
                    <dx:ASPxLabel ID="lblMsg" runat="server" />
                    <p><dx:ASPxButton ID="btnOK" runat="server" Text="OK" OnClientClick="this.closest('.dxpc').style.display='none'; return false;" /></p>
                </dx:ASPxPopupControl>
            </ContentTemplate>
        </asp:UpdatePanel>
    </form>
</body>
</html>
