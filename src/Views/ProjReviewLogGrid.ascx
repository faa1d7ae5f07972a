<%@ Control Language="c#" Inherits="Welririx.CDR.Project.ProjReviewLogGrid" %>
<wx:Grid id="gEventLog" runat="server" Bind="Review.Log" OnAdd="OnLogAdd" OnChange="OnLogChange" OnDelete="OnLogDelete">
  <wx:GridColumn id="gdLogKey" runat="server" HeaderText="Log #" Bind="LogKey" IsKey="true" />
  <wx:GridColumn id="gdLogType" runat="server" HeaderText="Log Type" Bind="LogType.Code" />
  <wx:GridColumn id="gdStartDateTime" runat="server" HeaderText="From" Bind="StartDateTime" />
  <wx:GridColumn id="gdStartedBy" runat="server" HeaderText="Started By" Bind="StartedBy.EmployeeID" />
  <wx:GridColumn id="gdStopDateTime" runat="server" HeaderText="To" Bind="StopDateTime" />
  <wx:GridColumn id="gdStoppedBy" runat="server" HeaderText="Stopped By" Bind="StoppedBy.EmployeeID" />
  <wx:GridColumn id="gdTotalTime" runat="server" HeaderText="Total Time" Bind="TotalTime" />
  <wx:GridColumn id="gdComments" runat="server" HeaderText="Comments" Bind="Comments" />
</wx:Grid>
