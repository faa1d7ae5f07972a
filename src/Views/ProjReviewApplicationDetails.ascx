<%@ Control Language="c#" %>
<wx:Grid id="gridApplicationDetails" runat="server" Bind="Review.ProjectApplication.Details">
  <wx:GridColumn id="gcApplicationDetailKey" runat="server" HeaderText="Detail #" Bind="ApplicationDetailKey" IsKey="true" />
  <wx:GridColumn id="gcApplicationDetailType" runat="server" HeaderText="Detail" Bind="ApplicationDetailType.Description" />
</wx:Grid>
<wx:Button id="btnAddApplicationDetail" runat="server" Text="Add" OnClick="OnAddApplicationDetail" />
<wx:Button id="btnEditApplicationDetail" runat="server" Text="Edit" OnClick="OnEditApplicationDetail" />
