<%@ Control Language="c#" %>
<wx:Grid id="gRevCodeViols" runat="server" Bind="Review.ReviewProblems" OnAdd="OnProblemAdd" OnChange="OnProblemChange">
  <wx:GridColumn id="gcReviewProblemKey" runat="server" HeaderText="#" Bind="ReviewProblemKey" IsKey="true" />
  <wx:GridColumn id="gcCodeViolation" runat="server" HeaderText="Problem" Bind="CodeViolation.Code" />
  <wx:GridColumn id="gcDescription" runat="server" HeaderText="Description" Bind="CodeViolation.Description" />
  <wx:GridColumn id="gcRecordedDate" runat="server" HeaderText="Recorded" Bind="RecordedDate" />
  <wx:GridColumn id="gcRecordedBy" runat="server" HeaderText="Recorded By" Bind="RecordedBy.EmployeeID" />
  <wx:GridColumn id="gcResolution" runat="server" HeaderText="Resolution" Bind="Resolution.Code" />
  <wx:GridColumn id="gcComments" runat="server" HeaderText="Comments" Bind="Comments" />
</wx:Grid>
<wx:Label id="lblRecordProblems" runat="server" Text="* Recorded on each review with its result" />
<wx:Button id="btAddProblem" runat="server" Text="Add" OnClick="OnProblemAdd" />
