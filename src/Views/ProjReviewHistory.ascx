<%@ Control Language="c#" Inherits="ProjectApplicationReviewApplet.ProjReviewHistory" %>
<wx:Label id="recordResultsLink" runat="server" Text="Record Results" OnClick="OnRecordResult" />
<wx:Grid id="historyGrid" runat="server" Bind="Review.ProjectApplication.Reviews" MultiSelect="true">
  <wx:GridColumn id="gcReviewNo" runat="server" HeaderText="Review #" Bind="ReviewKey" IsKey="true" />
  <wx:GridColumn id="gcReviewType" runat="server" HeaderText="Type" Bind="ReviewType.Code" />
  <wx:GridColumn id="gcReviewTypeNo" runat="server" HeaderText="Type #" Bind="ReviewTypeNumber" />
  <wx:GridColumn id="gcReviewResult" runat="server" HeaderText="Result" Bind="ReviewResult.Code" />
  <wx:GridColumn id="gcResultDate" runat="server" HeaderText="Result Date" Bind="ResultDateTime" />
  <wx:GridColumn id="gcResultBy" runat="server" HeaderText="Result By" Bind="ResultBy.EmployeeID" />
  <wx:GridColumn id="gcDepartment" runat="server" HeaderText="Department" Bind="Department" />
  <wx:GridColumn id="gdAssignedTo" runat="server" HeaderText="Assigned To" Bind="AssignedTo.EmployeeID" />
  <wx:GridColumn id="gcDueDate" runat="server" HeaderText="Due" Bind="DueDate" />
  <wx:GridColumn id="gcScheduleDate" runat="server" HeaderText="Scheduled" Bind="ScheduledDateTime" HideAlways="true" />
  <wx:GridColumn id="gcScheduledBy" runat="server" HeaderText="Scheduled By" Bind="ScheduledBy.EmployeeID" HideAlways="true" />
  <wx:GridColumn id="gcIssuedDateTime" runat="server" HeaderText="Issued" Bind="IssuedDateTime" />
  <wx:GridColumn id="gcIssuedBy" runat="server" HeaderText="Issued By" HideAlways="true" />
  <wx:GridColumn id="gcStartDateTime" runat="server" HeaderText="Started" Bind="StartDateTime" HideAlways="true" />
  <wx:GridColumn id="gcStartedBy" runat="server" HeaderText="Started By" HideAlways="true" />
  <wx:GridColumn id="gcCompletedDateTime" runat="server" HeaderText="Completed" Bind="CompletedDateTime" />
  <wx:GridColumn id="gcCompletedBy" runat="server" HeaderText="Completed By" HideAlways="true" />
  <wx:GridColumn id="gcComments" runat="server" HeaderText="Comments" Bind="Comments" HideAlways="true" />
</wx:Grid>
