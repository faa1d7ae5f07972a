<%@ Page Language="c#" Inherits="Welririx.CDR.Project.ProjReviewDeleteConfirm" %>
<wx:NavigationBar id="NavigationBar1" runat="server" />
<wx:GroupBox id="GroupBox1" runat="server">
  <wx:Label id="lblProjDeleteConfirm" runat="server" />
</wx:GroupBox>
<wx:TextButton id="tbProjDeleteConfirm" runat="server" Text="OK" OnClick="OnDeleteConfirmOK" />
<wx:Button id="btCancel" runat="server" Text="Cancel" OnClick="OnDeleteConfirmCancel" />
