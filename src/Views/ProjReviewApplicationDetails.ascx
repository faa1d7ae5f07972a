<%@ Control Language="c#" %>
<wx:Button id="btAddApplicationDetail" runat="server" Text="Add" OnClick="OnAddApplicationDetail" />
<wx:Button id="btEditApplicationDetail" runat="server" Text="Edit" OnClick="OnEditApplicationDetail" />
<wx:Grid id="gridApplicationDetails" runat="server" Bind="Review.ProjectApplication.Details">
  <wx:GridColumn id="gcApplicationDetailKey" runat="server" HeaderText="Detail #" Bind="ApplicationDetailKey" IsKey="true" />
  <wx:GridColumn id="gcApplicationDetailType" runat="server" HeaderText="Detail Type" Bind="ApplicationDetailType.Description" />
</wx:Grid>
