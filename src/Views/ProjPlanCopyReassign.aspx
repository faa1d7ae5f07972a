<%@ Page Language="c#" Inherits="Welririx.CDR.Project.ProjPlanCopyReassign" %>
<wx:NavigationBar id="nbProjPlanCopyReassign" runat="server" />
<wx:GroupBox id="GroupBox1" runat="server" Caption="Plan Copies">
  <wx:Grid id="gPlanCopy" runat="server" Bind="PlanCopies">
    <wx:GridColumn id="gcPlanCopyId" runat="server" HeaderText="Key" Bind="PlanCopyKey" IsKey="true" />
    <wx:GridColumn id="gcCopyNumber" runat="server" HeaderText="Copy #" Bind="CopyNumber" />
    <wx:GridColumn id="gcCopyStatus" runat="server" HeaderText="Status" Bind="CopyStatus" />
    <wx:GridColumn id="gcLocation" runat="server" HeaderText="Location" Bind="CurrentLocation.Code" />
    <wx:GridColumn id="gcReviewer" runat="server" HeaderText="Reviewer" Bind="Reviewer.EmployeeID" />
    <wx:GridColumn id="gcStatusDate" runat="server" HeaderText="Status Date" Bind="CopyStatusDateTime" />
  </wx:Grid>
</wx:GroupBox>
<wx:GroupBox id="GroupBox2" runat="server" Caption="Location">
  <wx:EditBox id="ebLocation" runat="server" Caption="Location" Bind="PlanCopyLocation.Code" />
  <wx:EditBox id="ebStatusDate" runat="server" Caption="Status Date" Bind="PlanCopy.CurrentLocationDateTime" DataType="DateTime" />
  <wx:HTMLComments id="htmlComments" runat="server" Bind="PlanCopy.LogComments" />
</wx:GroupBox>
<wx:Button id="btSave" runat="server" Text="Save" OnClick="OnSavePlanCopy" />
<wx:Button id="btClose" runat="server" Text="Close" OnClick="OnClosePlanCopy" />
<wx:Button id="btLog" runat="server" Text="Log" OnClick="OnLogHistory" />
