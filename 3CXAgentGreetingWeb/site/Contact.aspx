<%@ Page Language="C#" AutoEventWireup="true" Inherits="_3CXAgentGreetingWeb.Contact" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>3CX Agent Greeting - Recordings</title></head>
<body style="font-family: sans-serif">
    <form runat="server">
        <asp:ScriptManager ID="scriptmanager" runat="server" EnablePartialRendering="false" />
        <p><a href="AgentGreetingSettings.aspx">Greeting settings</a> | <b>Recordings</b> | <a href="License.aspx">License</a> | <a href="Login.aspx?logout=true">Log out</a></p>
        <asp:UpdatePanel ID="updAudioFiles" runat="server">
            <ContentTemplate>
                <p>
                    <dx:ASPxButton ID="btnAdd" runat="server" Text="New recording" OnClick="btnAdd_Click" />
                    <dx:ASPxButton ID="btnPlay" runat="server" Text="Play" OnClick="btnPlay_Click" />
                    <dx:ASPxButton ID="btnDelete" runat="server" Text="Delete" OnClick="btnDelete_Click" />
                </p>
                <dx:ASPxGridView ID="gvAudioFiles" runat="server" DataSourceID="sdsAudioFiles" KeyFieldName="Id" OnBatchUpdate="gvAudioFiles_BatchUpdate">
                    <SettingsEditing Mode="Batch" />
                    <Columns>
                        <dx:GridViewCommandColumn ShowSelectCheckbox="true" />
                        <dx:GridViewDataTextColumn FieldName="Description" Caption="Name" />
                        <dx:GridViewDataTextColumn FieldName="Status" ReadOnly="true" />
                    </Columns>
                </dx:ASPxGridView>
                <p>Upload a WAV recording: <dx:ASPxUploadControl ID="uc" runat="server" OnFileUploadComplete="uc_FileUploadComplete" /></p>
            </ContentTemplate>
        </asp:UpdatePanel>
        <asp:UpdatePanel ID="upFileName" runat="server" UpdateMode="Conditional">
            <ContentTemplate>
                <dx:ASPxPopupControl ID="pcFileName" runat="server" HeaderText="New recording">
                    <dx:PopupControlContentControl ID="PopupControlContentControl1" runat="server">
                        <dx:ASPxLabel ID="ASPxLabel1" runat="server" Text="Name of the new recording:" />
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
                <dx:ASPxPopupControl ID="popup" runat="server" HeaderText="Recording">
                    <dx:PopupControlContentControl ID="PopupControlContentControl" runat="server">
                        <dx:ASPxLabel ID="lblFileName" runat="server" />
                        <audio controls="controls"><source src="Temp/<%= Session["mp3temp"] %>" type="audio/mpeg" /></audio>
                    </dx:PopupControlContentControl>
                </dx:ASPxPopupControl>
            </ContentTemplate>
        </asp:UpdatePanel>
        <asp:SqlDataSource ID="sdsAudioFiles" runat="server" ConnectionString="<%$ ConnectionStrings:AgentGreetingConnectionString %>"
            SelectCommand="SELECT [Id], [FileName] AS [Description], [FileName], [Status] FROM [AgentAudio] WHERE [Extension] = @Extension">
            <SelectParameters>
                <asp:SessionParameter Name="Extension" SessionField="LoginExt" Type="String" />
            </SelectParameters>
        </asp:SqlDataSource>
    </form>
</body>
</html>
