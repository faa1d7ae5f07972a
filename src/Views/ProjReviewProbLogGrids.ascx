<%@ Control Language="c#" Inherits="Welririx.CDR.Project.ProjReviewProbLogGrids" %>
<wx:Grid id="gEventLog" runat="server" Bind="Review.Log" OnAdd="OnLogAdd" OnChange="OnLogChange" OnDelete="OnLogDelete">
  <wx:GridColumn id="gdLogKey" runat="server" HeaderText="Log #" Bind="LogKey" IsKey="true" />
  <wx:GridColumn id="gdLogType" runat="server" HeaderText="Log Type" Bind="LogType.Code" />
  <wx:GridColumn id="gdStartDateTime" runat="server" HeaderText="From" Bind="StartDateTime" />
  <wx:GridColumn id="gdStartedBy" runat="server" HeaderText="Started By" Bind="StartedBy.EmployeeID" />
  <wx:GridColumn id="gdTotalTime" runat="server" HeaderText="Total Time" Bind="TotalTime" />
  <wx:GridColumn id="gdStopDateTime" runat="server" HeaderText="To" Bind="StopDateTime" />
  <wx:GridColumn id="gdStoppedBy" runat="server" HeaderText="Stopped By" Bind="StoppedBy.EmployeeID" />
  <wx:GridColumn id="gdComments" runat="server" HeaderText="Comments" Bind="Comments" />
</wx:Grid>
<wx:Grid id="gReviewProblems" runat="server" Bind="Review.ReviewProblems" OnAdd="OnProblemAdd" OnChange="OnProblemChange" OnDelete="OnProblemDelete">
  <wx:GridColumn id="gdReviewProblemKey" runat="server" HeaderText="Problem #" Bind="ReviewProblemKey" IsKey="true" />
  <wx:GridColumn id="gdCodeViolation" runat="server" HeaderText="Code" Bind="CodeViolation.Code" />
  <wx:GridColumn id="gdRecordedDate" runat="server" HeaderText="Recorded" Bind="RecordedDate" />
  <wx:GridColumn id="gdRecordedBy" runat="server" HeaderText="Recorded By" Bind="RecordedBy.EmployeeID" />
  <wx:GridColumn id="gdRecordedVersion" runat="server" HeaderText="Recorded Version" Bind="RecordedVersion" />
  <wx:GridColumn id="gdResolution" runat="server" HeaderText="Resolution" Bind="Resolution.Code" />
  <wx:GridColumn id="gdResolutionDate" runat="server" HeaderText="Resolved" Bind="ResolutionDate" />
  <wx:GridColumn id="gdResolvedBy" runat="server" HeaderText="Resolved By" Bind="ResolvedBy.EmployeeID" />
  <wx:GridColumn id="gdResolutionVersion" runat="server" HeaderText="Resolution Version" Bind="ResolutionVersion" />
  <wx:GridColumn id="gdProblemComments" runat="server" HeaderText="Comments" Bind="Comments" />
</wx:Grid>
