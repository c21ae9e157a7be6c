<%@ Control Language="C#" AutoEventWireup="true" Inherits="FenriTia.Web.Licensing.UI.WebLicensingControl" %>
<asp:UpdatePanel ID="UpdatePanel1" runat="server">
    <ContentTemplate>
        <h3><dx:ASPxLabel ID="ASPxLabel31" runat="server" Text="License registration" /></h3>
        <asp:FormView ID="fvSettingsReg" runat="server" DataSourceID="odsSettingsReg" DefaultMode="Edit" OnItemUpdated="fvSettingsReg_ItemUpdated">
            <EditItemTemplate>
                <table>
                    <tr><td>License key</td><td><asp:TextBox ID="tbKey" runat="server" Text='<%# Bind("Key") %>' Width="300" /></td></tr>
                    <tr><td>Customer</td><td><asp:TextBox ID="tbCustName" runat="server" Text='<%# Bind("CustName") %>' Width="300" /></td></tr>
                    <tr><td>Contact</td><td><asp:TextBox ID="tbContact" runat="server" Text='<%# Bind("Contact") %>' Width="300" /></td></tr>
                    <tr><td>Address</td><td><asp:TextBox ID="tbAddress1" runat="server" Text='<%# Bind("Address1") %>' Width="300" /></td></tr>
                    <tr><td></td><td><asp:TextBox ID="tbAddress2" runat="server" Text='<%# Bind("Address2") %>' Width="300" /></td></tr>
                    <tr><td></td><td><asp:TextBox ID="tbAddress3" runat="server" Text='<%# Bind("Address3") %>' Width="300" /></td></tr>
                    <tr><td>City</td><td><asp:TextBox ID="tbCity" runat="server" Text='<%# Bind("City") %>' /></td></tr>
                    <tr><td>State</td><td><asp:TextBox ID="tbState" runat="server" Text='<%# Bind("State") %>' /></td></tr>
                    <tr><td>Zip code</td><td><asp:TextBox ID="tbZipCode" runat="server" Text='<%# Bind("ZipCode") %>' /></td></tr>
                    <tr><td>Country</td><td><asp:TextBox ID="tbCountry" runat="server" Text='<%# Bind("Country") %>' /></td></tr>
                    <tr><td>Phone</td><td><asp:TextBox ID="tbPhone" runat="server" Text='<%# Bind("Phone") %>' /></td></tr>
                    <tr><td>Email</td><td><asp:TextBox ID="tbEmail" runat="server" Text='<%# Bind("Email") %>' Width="300" /></td></tr>
                    <tr><td>Reseller</td><td><asp:TextBox ID="tbReseller" runat="server" Text='<%# Bind("Reseller") %>' /></td></tr>
                    <tr><td>Licenses</td><td><asp:TextBox ID="tbLicenses" runat="server" Text='<%# Bind("Licenses") %>' ReadOnly="true" /></td></tr>
                    <tr><td>Product</td><td><asp:TextBox ID="tbProdVT" runat="server" Text='<%# Bind("ProdVT") %>' ReadOnly="true" />
                        <asp:TextBox ID="tbProd3CX" runat="server" Text='<%# Bind("Prod3CX") %>' ReadOnly="true" /></td></tr>
                    <tr><td>Active</td><td><asp:TextBox ID="tbActiveDate" runat="server" Text='<%# Bind("ActiveDate") %>' ReadOnly="true" />
                        to <asp:TextBox ID="tbExpireDate" runat="server" Text='<%# Bind("ExpireDate") %>' ReadOnly="true" /></td></tr>
                    <tr><td></td><td><asp:HiddenField ID="hfAuthKey" runat="server" Value='<%# Bind("AuthKey") %>' />
                        <asp:Button ID="btnRegister" runat="server" CommandName="Update" Text="Register" /></td></tr>
                </table>
            </EditItemTemplate>
        </asp:FormView>
    </ContentTemplate>
</asp:UpdatePanel>
<asp:UpdateProgress ID="UpdateProgress1" runat="server" AssociatedUpdatePanelID="UpdatePanel1">
    <ProgressTemplate>
        <dx:ASPxLoadingPanel ID="lpRegister" runat="server" Text="Registering&hellip;" />
    </ProgressTemplate>
</asp:UpdateProgress>
<asp:UpdatePanel ID="upMsgBox" runat="server" UpdateMode="Conditional">
    <ContentTemplate>
        <dx:ASPxPopupControl ID="pcMsgBox" runat="server">
            <dx:ASPxImage ID="iIcon" runat="server" />
            <dx:ASPxLabel ID="lblMsg" runat="server" />
            <p><dx:ASPxButton ID="btnOK" runat="server" Text="OK" OnClientClick="this.closest('.dxpc').style.display='none'; return false;" /></p>
        </dx:ASPxPopupControl>
    </ContentTemplate>
</asp:UpdatePanel>
<asp:ObjectDataSource ID="odsSettingsReg" runat="server" TypeName="FenriTia.Web.Licensing.UI.WebLicensingControl+SettingsManagerReg"
    SelectMethod="GetSettingsReg" UpdateMethod="SaveSettingsReg" />
