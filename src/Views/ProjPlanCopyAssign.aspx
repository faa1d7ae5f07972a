<%@ Page Language="c#" Inherits="Welririx.CDR.Project.ProjPlanCopyAssign" %>
<wx:NavigationBar id="nbBldgPlanCopyAssign" runat="server" />
<wx:GroupBox id="GroupBox1" runat="server" Caption="Assign Copy">
  <wx:EditBox id="ebCopyNo" runat="server" Caption="Copy #" Required="true" OnPopup="OnPlanCopyNoPopupRule" />
  <wx:Button id="btSave" runat="server" Text="Save" OnClick="OnSaveAssign" />
  <wx:Button id="btClose" runat="server" Text="Close" OnClick="OnClose" />
  <wx:Button id="btLog" runat="server" Text="Log" OnClick="OnLogHistory" />
</wx:GroupBox>
<wx:Grid id="gPlanCopy" runat="server" Bind="ProjReview.ProjectApplication.PlanCopies">
  <wx:GridColumn id="gcPlanCopyKey" runat="server" HeaderText="Key" Bind="PlanCopyKey" IsKey="true" Visible="false" />
  <wx:GridColumn id="gcCopyNumber" runat="server" HeaderText="Copy #" Bind="CopyNumber" />
  <wx:GridColumn id="gcCopyStatus" runat="server" HeaderText="Status" Bind="CopyStatus" />
  <wx:GridColumn id="gcLocation" runat="server" HeaderText="Location" Bind="CurrentLocation.Code" />
</wx:Grid>
