<%@ Control Language="c#" Inherits="Welririx.CDR.Project.ProjReviewRecordResultSearch" %>
<wx:NavigationBar id="NavigationBar1" runat="server">
  <wx:Button id="button2" runat="server" Text="Record Result" OnClick="OnRecordResult" />
</wx:NavigationBar>
<wx:GroupBox id="gbSearchCriteria" runat="server" Caption="Search Criteria">
  <wx:EditBox id="ebApNumber" runat="server" Caption="A/P #" Bind="Review.ProjectApplication.ApplicationNumber" OnPopup="ProjApplicationsPopup" />
  <wx:EditBox id="ebReviewType" runat="server" Caption="Review Type" Bind="Review.ReviewType.Code" />
  <wx:EditBox id="ebReviewer" runat="server" Caption="Reviewer" Bind="Review.AssignedTo.EmployeeID" />
  <wx:EditBox id="ebGroupName" runat="server" Caption="Group" OnPopup="OnGroupNamePopup" />
  <wx:SearchRange id="srDueDate" runat="server" Caption="Due" Bind="Review.DueDate" />
  <wx:Button id="button1" runat="server" Text="Search" OnClick="PerformSearch" />
  <!-- Buttons the code-behind declares; the applet names no handler for them. -->
  <wx:Button id="button3" runat="server" Visible="false" />
  <wx:Button id="button4" runat="server" Visible="false" />
  <wx:Button id="button5" runat="server" Visible="false" />
</wx:GroupBox>
<wx:Grid id="gProjReviews" runat="server" MultiSelect="true">
  <wx:GridColumn id="gcReviewKey" runat="server" HeaderText="Review #" Bind="Review.ReviewKey" IsKey="true" />
  <wx:GridColumn id="gcApNumber" runat="server" HeaderText="A/P #" Bind="Review.ProjectApplication.ApplicationNumber" />
  <wx:GridColumn id="gcReviewType" runat="server" HeaderText="Review Type" Bind="Review.ReviewType.Code" />
  <wx:GridColumn id="gcReviewTypeNo" runat="server" HeaderText="#" Bind="Review.ReviewTypeNumber" />
  <wx:GridColumn id="gcAssignedTo" runat="server" HeaderText="Assigned To" Bind="Review.AssignedTo.EmployeeID" />
  <wx:GridColumn id="gcReviewDueDate" runat="server" HeaderText="Due" Bind="Review.DueDate" />
</wx:Grid>
