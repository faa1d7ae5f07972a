<%@ Control Language="c#" Inherits="Welririx.CDR.Project.SearchProjReviews" %>
<wx:NavigationBar id="nbSearchProjReview" runat="server" />
<wx:GroupBox id="gbSearchCriteria" runat="server" Caption="Search Criteria">
  <wx:EditBox id="ebApNumber" runat="server" Caption="A/P #" Bind="Review.ProjectApplication.ApplicationNumber" OnPopup="ProjApplicationsPopup" />
  <wx:EditBox id="ebApplType" runat="server" Caption="Application Type" Bind="Review.ProjectApplication.ApplicationType.ApplicationType" />
  <wx:EditBox id="ebApplName" runat="server" Caption="Application Name" Bind="Review.ProjectApplication.Description" />
  <wx:EditBox id="ebGroupName" runat="server" Caption="Group" OnPopup="OnGroupNamePopup" />
  <wx:EditBox id="ebReviewType" runat="server" Caption="Review Type" Bind="Review.ReviewType.Code" OnPopup="ShowReviewAppTypePopup" />
  <wx:SearchRange id="srReviewNo" runat="server" DataType="Integer" Caption="Review #" Bind="Review.ReviewKey" />
  <wx:EditBox id="ebAssignedTo" runat="server" Caption="Assigned To" Bind="Review.AssignedTo.EmployeeID" />
  <wx:EditBox id="ebDepartment" runat="server" Caption="Department" Bind="Review.Department" />
  <wx:EditBox id="ebResult" runat="server" Caption="Result" Bind="Review.ReviewResult.Code" />
  <wx:EditBox id="ebCompBy" runat="server" Caption="Completed By" Bind="Review.ResultBy.EmployeeID" />
  <wx:EditBox id="ebPriority" runat="server" Caption="Priority" />
  <wx:SearchRange id="srIssuedDate" runat="server" DataType="Date" Caption="Issued" Bind="Review.IssuedDateTime" />
  <wx:SearchRange id="srStartedDate" runat="server" DataType="Date" Caption="Started" Bind="Review.StartDateTime" />
  <wx:SearchRange id="srCompletedDate" runat="server" DataType="Date" Caption="Completed" Bind="Review.CompletedDateTime" />
  <wx:SearchRange id="srDueDate" runat="server" DataType="Date" Caption="Due" Bind="Review.DueDate" />
  <wx:CheckBox id="cbUnassignedOnly" runat="server" Caption="Unassigned only" />
  <wx:CheckBox id="cbNoResultRecorded" runat="server" Caption="No result recorded" />
  <wx:Label id="lblAddress" runat="server" Text="Address" />
  <wx:UserControlContainer id="uccAddress" runat="server" />
  <wx:MapDrawer id="MapDrawer1" runat="server" />
  <wx:Button id="button1" runat="server" Text="Search" OnClick="PerformSearch" />
</wx:GroupBox>
<wx:Button id="btAssignTo" runat="server" Text="Assign To" OnClick="OnReviewAssignTo" />
<wx:Button id="btDelete" runat="server" Text="Delete" OnClick="OnDeleteReview" />
<wx:Grid id="gProjReviews" runat="server">
  <wx:GridColumn id="gridColumn1" runat="server" HeaderText="Review #" Bind="Review.ReviewKey" IsKey="true" />
  <wx:GridColumn id="gridColumn2" runat="server" HeaderText="A/P #" Bind="Review.ProjectApplication.ApplicationNumber" />
  <wx:GridColumn id="gridColumn3" runat="server" HeaderText="Review Type" Bind="Review.ReviewType.Code" />
  <wx:GridColumn id="gridColumn4" runat="server" HeaderText="Assigned To" Bind="Review.AssignedTo.EmployeeID" />
  <wx:GridColumn id="gridColumn5" runat="server" HeaderText="Due" Bind="Review.DueDate" />
  <wx:GridColumn id="gridColumn6" runat="server" HeaderText="Result" Bind="Review.ReviewResult.Code" />
  <wx:GridColumn id="gridColumn10" runat="server" HeaderText="Department" Bind="Review.Department" />
  <wx:GridColumn id="gcReviewApplKey" runat="server" HeaderText="Application" Bind="Review.ProjectApplication.ProjectApplicationKey" Visible="false" />
  <wx:GridColumn id="gcAddress" runat="server" HeaderText="Address" Bind="Review.ProjectApplication.Address.AddressKey" Visible="false" />
</wx:Grid>
