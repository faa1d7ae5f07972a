<%@ Control Language="c#" Inherits="Welririx.CDR.Project.ProjReviewRecordResultProblemGrid" %>
<wx:Grid id="gReviewProblems" runat="server" Bind="ReviewProblems" MultiSelect="true">
  <wx:GridColumn id="gcReviewProblemKey" runat="server" HeaderText="Problem #" Bind="ReviewProblemKey" IsKey="true" />
  <wx:GridColumn id="gcReview" runat="server" HeaderText="Review #" Bind="Review.ReviewKey" />
  <wx:GridColumn id="gcCodeViolation" runat="server" HeaderText="Problem" Bind="CodeViolation.Code" />
  <wx:GridColumn id="gcRecordedDate" runat="server" HeaderText="Recorded" Bind="RecordedDate" />
  <wx:GridColumn id="gcRecordedBy" runat="server" HeaderText="Recorded By" Bind="RecordedBy.EmployeeID" />
  <wx:GridColumn id="gcComments" runat="server" HeaderText="Comments" Bind="Comments" />
</wx:Grid>
<wx:Button id="btResolveProblems" runat="server" Text="Resolve" OnClick="OnClickResolveProblems" />
