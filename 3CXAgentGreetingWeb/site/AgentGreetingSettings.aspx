<%@ Page Language="C#" AutoEventWireup="true" Inherits="_3CXAgentGreetingWeb._Default" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>3CX Agent Greeting - Greeting settings</title></head>
<body style="font-family: sans-serif">
    <form runat="server">
        <asp:ScriptManager ID="scriptmanager" runat="server" EnablePartialRendering="false" />
        <p><b>Greeting settings</b> | <a href="Contact.aspx">Recordings</a> | <a href="License.aspx">License</a> | <a href="Login.aspx?logout=true">Log out</a></p>
        <p><asp:Label ID="lblPublishWarning" runat="server" ForeColor="DarkOrange" /></p>
        <asp:UpdatePanel ID="updAudiogrid" runat="server">
            <ContentTemplate>
                <dx:ASPxGridView ID="grid" runat="server" DataSourceID="sdsCode" KeyFieldName="Id"
                    OnCustomButtonCallback="grid_CustomButtonCallback" OnRowInserting="grid_RowInserting"
                    OnRowValidating="grid_RowValidating" OnRowDeleting="grid_RowDeleting">
                    <Columns>
                        <dx:GridViewDataComboBoxColumn FieldName="Queue">
                            <PropertiesComboBox DataSourceID="sdExtensionList" />
                        </dx:GridViewDataComboBoxColumn>
                        <dx:GridViewDataComboBoxColumn FieldName="Filename" Caption="Greeting">
                            <PropertiesComboBox DataSourceID="sdFileNameList" />
                        </dx:GridViewDataComboBoxColumn>
                        <dx:GridViewDataTextColumn FieldName="IVR" />
                        <dx:GridViewDataTextColumn FieldName="Duration" Caption="Timeout (s)" />
                        <dx:GridViewDataCheckColumn FieldName="Active" />
                        <dx:GridViewDataTextColumn FieldName="FileDuration" Caption="Length (ms)" ReadOnly="true" />
                        <dx:GridViewCommandColumn ShowNewButton="true" ShowEditButton="true" ShowDeleteButton="true">
                            <CustomButtons>
                                <dx:GridViewCommandColumnCustomButton ID="btnPlay" Text="Play" />
                                <dx:GridViewCommandColumnCustomButton ID="btnRecord" Text="Record" />
                                <dx:GridViewCommandColumnCustomButton ID="btnDelete" Text="Delete recording" />
                            </CustomButtons>
                        </dx:GridViewCommandColumn>
                    </Columns>
                </dx:ASPxGridView>
            </ContentTemplate>
        </asp:UpdatePanel>
        <asp:UpdatePanel ID="upFileName" runat="server" UpdateMode="Conditional">
            <ContentTemplate>
                <dx:ASPxPopupControl ID="pcFileName" runat="server" HeaderText="New recording">
                    <dx:PopupControlContentControl ID="PopupControlContentControl1" runat="server">
                        <dx:ASPxLabel ID="ASPxLabel1" runat="server" Text="Name of the new recording:" />
                        <asp:HiddenField ID="txtDescriptio" runat="server" />
                        <dx:ASPxTextBox ID="txtDescription_inputs" runat="server" />
                        <dx:ASPxButton ID="btnRecordMessage" runat="server" Text="Record" OnClick="btnRecordMessage_Click" />
                    </dx:PopupControlContentControl>
                </dx:ASPxPopupControl>
            </ContentTemplate>
        </asp:UpdatePanel>
        <asp:UpdatePanel ID="upMsgBox" runat="server" UpdateMode="Conditional">
            <ContentTemplate>
                <dx:ASPxPopupControl ID="pcMsgBox" runat="server">
                    <dx:ASPxImage ID="iIcon" runat="server" />
                    <dx:ASPxLabel ID="lblMsg" runat="server" />
                    <p><dx:ASPxButton ID="btnOK" runat="server" Text="OK" OnClientClick="this.closest('.dxpc').style.display='none'; return false;" /></p>
                </dx:ASPxPopupControl>
            </ContentTemplate>
        </asp:UpdatePanel>
        <asp:UpdatePanel ID="upPopup" runat="server" UpdateMode="Conditional">
            <ContentTemplate>
                <dx:ASPxPopupControl ID="popup" runat="server" HeaderText="Greeting">
                    <dx:PopupControlContentControl ID="PopupControlContentControl" runat="server">
                        <dx:ASPxLabel ID="lblFileName" runat="server" />
                        <audio id="audioSources" runat="server" controls="controls"><source src="Temp/<%= Session["mp3temp"] %>" type="audio/mpeg" /></audio>
                    </dx:PopupControlContentControl>
                </dx:ASPxPopupControl>
            </ContentTemplate>
        </asp:UpdatePanel>
        <asp:SqlDataSource ID="sdsCode" runat="server" ConnectionString="<%$ ConnectionStrings:AgentGreetingConnectionString %>"
            SelectCommand="SELECT [Id], [Extension], [Queue], [Filename], [IVR], [Duration], [Active], [FileDuration] FROM [AgentSettings] WHERE [Extension] = @Extension"
            InsertCommand="INSERT INTO [AgentSettings] ([Extension], [Queue], [Filename], [IVR], [Duration], [Active], [FileDuration]) VALUES (@Extension, @Queue, @Filename, @IVR, @Duration, @Active, @Fileduration)"
            UpdateCommand="UPDATE [AgentSettings] SET [Queue] = @Queue, [Filename] = @Filename, [IVR] = @IVR, [Duration] = @Duration, [Active] = @Active, [FileDuration] = @Fileduration WHERE [Id] = @Id AND [Extension] = @Extension"
            DeleteCommand="DELETE FROM [AgentSettings] WHERE [Id] = @Id"
            OnInserting="sdsCode_Inserting" OnUpdating="sdsCode_Updating" OnDeleting="sdsCode_Deleting">
            <SelectParameters>
                <asp:SessionParameter Name="Extension" SessionField="LoginExt" Type="String" />
            </SelectParameters>
            <InsertParameters>
                <asp:SessionParameter Name="Extension" SessionField="LoginExt" Type="String" />
                <asp:Parameter Name="Queue" Type="String" />
                <asp:Parameter Name="Filename" Type="String" />
                <asp:Parameter Name="IVR" Type="String" />
                <asp:Parameter Name="Duration" Type="Int32" DefaultValue="60" />
                <asp:Parameter Name="Active" Type="Boolean" />
                <asp:Parameter Name="Fileduration" Type="Int32" DefaultValue="0" />
            </InsertParameters>
            <UpdateParameters>
                <asp:SessionParameter Name="Extension" SessionField="LoginExt" Type="String" />
                <asp:Parameter Name="Queue" Type="String" />
                <asp:Parameter Name="Filename" Type="String" />
                <asp:Parameter Name="IVR" Type="String" />
                <asp:Parameter Name="Duration" Type="Int32" DefaultValue="60" />
                <asp:Parameter Name="Active" Type="Boolean" />
                <asp:Parameter Name="Fileduration" Type="Int32" DefaultValue="0" />
                <asp:Parameter Name="Id" Type="Int32" />
            </UpdateParameters>
            <DeleteParameters>
                <asp:Parameter Name="Id" Type="Int32" />
            </DeleteParameters>
        </asp:SqlDataSource>
        <asp:ObjectDataSource ID="sdExtensionList" runat="server" TypeName="_3CXAgentGreetingWeb.Notification" SelectMethod="GetIVRExtensions" />
        <asp:ObjectDataSource ID="sdFileNameList" runat="server" TypeName="_3CXAgentGreetingWeb.Notification" SelectMethod="GetFileNameList" />
    </form>
</body>
</html>
