<%@ Control Language="c#" Inherits="Welririx.CDR.Project.ProjReviewProblemGrid" %>
<wx:Grid id="gReviewProblems" runat="server" Bind="Review.ReviewProblems" MultiSelect="true" OnAdd="OnProblemAdd" OnChange="OnProblemChange" OnDelete="OnProblemDelete">
  <wx:GridColumn id="gcReviewProblemKey" runat="server" HeaderText="Problem #" Bind="ReviewProblemKey" IsKey="true" />
  <wx:GridColumn id="gcCodeViolation" runat="server" HeaderText="Problem" Bind="CodeViolation.Code" />
  <wx:GridColumn id="gcDescription" runat="server" HeaderText="Description" Bind="CodeViolation.Description" />
  <wx:GridColumn id="gcRecordedDate" runat="server" HeaderText="Recorded" Bind="RecordedDate" />
  <wx:GridColumn id="gcRecordedBy" runat="server" HeaderText="Recorded By" Bind="RecordedBy.EmployeeID" />
  <wx:GridColumn id="gcRecordedVersion" runat="server" HeaderText="Recorded Version" Bind="RecordedVersion" />
  <wx:GridColumn id="gcResolution" runat="server" HeaderText="Resolution" Bind="Resolution.Code" />
  <wx:GridColumn id="gcResolutionDate" runat="server" HeaderText="Resolved" Bind="ResolutionDate" />
  <wx:GridColumn id="gcResolvedBy" runat="server" HeaderText="Resolved By" Bind="ResolvedBy.EmployeeID" />
  <wx:GridColumn id="gcResolutionVersion" runat="server" HeaderText="Resolution Version" Bind="ResolutionVersion" />
  <wx:GridColumn id="gcComments" runat="server" HeaderText="Comments" Bind="Comments" />
</wx:Grid>
<wx:Label id="lblUpdateStatus" runat="server" Text="* Select problems and resolve them together" />
<wx:Button id="btResolveProblems" runat="server" Text="Resolve" OnClick="OnClickResolveProblems" />
