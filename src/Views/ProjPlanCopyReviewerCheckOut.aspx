<%@ Page Language="c#" Inherits="Welririx.CDR.Project.ProjPlanCopyReviewerCheckOut" %>
<wx:NavigationBar id="nbPlanCopyEdit" runat="server" />
<wx:GroupBox id="PageGroupBox" runat="server" Caption="Plan Copy">
  <wx:GridColumn id="gcPlanCopyId" runat="server" HeaderText="Plan Copy" Bind="PlanCopy.PlanCopyKey" Visible="false" />
  <wx:EditBox id="ebCopyNumber" runat="server" Caption="Copy #" Bind="PlanCopy.CopyNumber" ReadOnly="true" />
  <wx:EditBox id="ebCopyStatus" runat="server" Caption="Status" Bind="PlanCopy.CopyStatus" ReadOnly="true" />
  <wx:EditBox id="ebReviewer" runat="server" Caption="Reviewer" Bind="PlanCopy.Reviewer.EmployeeID" ReadOnly="true" />
</wx:GroupBox>
<wx:GroupBox id="GroupBox1" runat="server" Caption="Location">
  <wx:EditBox id="ebLocation" runat="server" Caption="Location" Bind="PlanCopy.CurrentLocation.Code" />
  <wx:EditBox id="ebStatusDate" runat="server" Caption="Status Date" Bind="PlanCopy.CurrentLocationDateTime" DataType="DateTime" />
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
<wx:Button id="button3" runat="server" Text="Cancel" OnClick="OnClosePlanCopy" />
