<%@ Page Language="c#" Inherits="Welririx.CDR.Project.ProjPlanCopyReviewerAssignCheckOut" %>
<wx:NavigationBar id="nbPlanCopyEdit" runat="server" />
<wx:GroupBox id="Groupbox2" runat="server" Caption="Plan Copies">
  <wx:Grid id="gPlanCopy" runat="server" Bind="PlanCopies">
    <wx:GridColumn id="gcPlanCopyId" runat="server" HeaderText="Key" Bind="PlanCopyKey" IsKey="true" />
    <wx:GridColumn id="gcCopyNumber" runat="server" HeaderText="Copy #" Bind="CopyNumber" />
    <wx:GridColumn id="gcCopyStatus" runat="server" HeaderText="Status" Bind="CopyStatus" />
    <wx:GridColumn id="gcLocation" runat="server" HeaderText="Location" Bind="CurrentLocation.Code" />
    <wx:GridColumn id="gcReviewer" runat="server" HeaderText="Reviewer" Bind="Reviewer.EmployeeID" />
    <wx:GridColumn id="gcStatusDate" runat="server" HeaderText="Status Date" Bind="CopyStatusDateTime" />
  </wx:Grid>
</wx:GroupBox>
<wx:GroupBox id="Groupbox3" runat="server" Caption="Check Out To">
  <wx:EditBox id="ebLocation" runat="server" Caption="Location" Bind="PlanCopyLocation.Code" />
  <wx:EditBox id="ebStatusDate" runat="server" Caption="Status Date" Bind="PlanCopy.CurrentLocationDateTime" DataType="DateTime" />
  <wx:EditBox id="ebCheckInLocation" runat="server" Caption="Check In Copy Out To" Bind="PlanCopy.CurrentLocation.Code" />
  <menu>
    <wx:DropDownItem id="ddiCheckedIn" runat="server" Text="Checked In" />
    <wx:DropDownItem id="ddiReviewer" runat="server" Text="Reviewer" />
    <wx:DropDownItem id="ddiApplicant" runat="server" Text="Applicant" />
    <wx:DropDownItem id="ddiOutsource" runat="server" Text="Outsource" />
  </menu>
</wx:GroupBox>
<wx:GroupBox id="gbComments" runat="server" Caption="Comments">
  <wx:HTMLComments id="htmlComments" runat="server" Bind="PlanCopy.LogComments" />
</wx:GroupBox>
<wx:Button id="button1" runat="server" Text="Save" OnClick="OnSavePlanCopy" />
<wx:Button id="button2" runat="server" Text="Close" OnClick="OnClosePlanCopy" />
<wx:Button id="button3" runat="server" Text="Log" OnClick="OnLogHistory" />
