<%@ Page Language="c#" Inherits="Welririx.CDR.Project.ProjPlanCopyPopup" %>
<wx:NavigationBar id="PageNavBar" runat="server" />
<wx:Grid id="PlanCopyGrid" runat="server" Bind="PlanCopyCollection">
  <wx:GridColumn id="gcCopyNumber" runat="server" HeaderText="Copy #" Bind="PlanCopy.CopyNumber" IsKey="true" />
  <wx:GridColumn id="gcCopyStatus" runat="server" HeaderText="Status" Bind="PlanCopy.CopyStatus" />
  <wx:GridColumn id="gcLocation" runat="server" HeaderText="Location" Bind="PlanCopy.CurrentLocation.Description" />
  <wx:GridColumn id="gcLocationDate" runat="server" HeaderText="Since" Bind="PlanCopy.CurrentLocationDateTime" />
</wx:Grid>
<wx:Button id="btSelect" runat="server" Text="Select" OnClick="OnGridSelected" />
<wx:Button id="btClose" runat="server" Text="Close" OnClick="OnCloseRule" />
