<%@ Control Language="C#" AutoEventWireup="true" Inherits="VersionUpdater.Updater" %>
<table id="horizontalTable" runat="server" style="font-size: small"><tr><td>Installed: <span style="color: <%= installedColor %>"><%= installedVer %></span></td><td>Latest: <span style="color: <%= latestColor %>"><%= latestVer %></span></td><td><asp:LinkButton ID="lbDownload" runat="server" OnClick="lbDownload_Click">Download</asp:LinkButton></td></tr></table>
<table id="verticalTable" runat="server" style="font-size: small"><tr><td>Installed: <span style="color: <%= installedColor %>"><%= installedVer %></span></td></tr><tr><td>Latest: <span style="color: <%= latestColor %>"><%= latestVer %></span></td></tr><tr><td><asp:LinkButton ID="LinkButton1" runat="server" OnClick="lbDownload_Click">Download</asp:LinkButton></td></tr></table>
<table id="uptoTable" runat="server" style="font-size: small"><tr><td style="color: green"><%= upToDate %> (<%= installedVer %>)</td></tr></table>
<asp:UpdatePanel ID="upChoiceBox" runat="server" UpdateMode="Conditional">
    <ContentTemplate>
        <dx:ASPxPopupControl ID="pcDownloadBox" runat="server">
            <dx:ASPxImage ID="iChoiceImage" runat="server" />
            <dx:ASPxLabel ID="lblChoiceBodyText" runat="server" />
            <p><a href="<%= downloadURL %>">Download the installer</a>
               <asp:LinkButton ID="lbCancel" runat="server" OnClick="btnNo_Click">Cancel</asp:LinkButton></p>
        </dx:ASPxPopupControl>
    </ContentTemplate>
</asp:UpdatePanel>
