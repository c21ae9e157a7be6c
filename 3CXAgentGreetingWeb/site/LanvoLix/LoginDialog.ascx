<%@ Control Language="C#" AutoEventWireup="true" Inherits="LanvoLix.LoginDialog" %>
<%@ Register TagPrefix="vu" TagName="Updater" Src="~/VersionUpdater/UpdateBanner.ascx" %>
<asp:ScriptManager ID="ScriptManager1" runat="server" EnablePartialRendering="false" />
<asp:UpdatePanel ID="uplogin" runat="server">
    <ContentTemplate>
        <div style="width: 360px; margin: 60px auto; padding: 20px; border: 1px solid #aab; border-radius: 6px">
            <vu:Updater ID="Updater" runat="server" />
            <h2><dx:ASPxLabel ID="lblLoginTitle" runat="server" Text="3CX Agent Greeting" /></h2>
            <p><dx:ASPxLabel ID="lblError" runat="server" ForeColor="Red" /></p>
            <p><dx:ASPxLabel ID="lblExt" runat="server" Text="Extension" AssociatedControlID="tbExtension" /><br />
               <dx:ASPxTextBox ID="tbExtension" runat="server" /></p>
            <p><dx:ASPxLabel ID="lblPass" runat="server" Text="Voicemail PIN" AssociatedControlID="tbPass" /><br />
               <dx:ASPxTextBox ID="tbPass" runat="server" /></p>
            <p><asp:CheckBox ID="rememberme" runat="server" />
               <dx:ASPxLabel ID="lblrememberme" runat="server" Text="Remember me" AssociatedControlID="rememberme" /></p>
            <dx:ASPxButton ID="btnLogin" runat="server" Text="Log in" OnClick="btnLogin_Click" />
        </div>
    </ContentTemplate>
</asp:UpdatePanel>
