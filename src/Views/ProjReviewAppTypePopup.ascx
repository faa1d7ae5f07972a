<%@ Control Language="c#" %>
<wx:GroupBox id="gbReviewTypeCriteria" runat="server" Caption="Search Criteria">
  <wx:EditBox id="ebTypeCode" runat="server" Caption="Code" Bind="ReviewType.Code" />
  <wx:EditBox id="ebTypeDescription" runat="server" Caption="Description" Bind="ReviewType.Description" />
  <wx:EditBox id="ebTypeApplicationType" runat="server" Caption="Application Type" Bind="ReviewType.ApplicationType.ApplicationType" />
  <wx:Button id="btTypeSearch" runat="server" Text="Search" OnClick="PerformSearch" />
</wx:GroupBox>
<wx:Grid id="gReviewTypes" runat="server">
  <wx:GridColumn id="gcTypeKey" runat="server" HeaderText="Key" Bind="ReviewType.ReviewTypeKey" IsKey="true" />
  <wx:GridColumn id="gcTypeCode" runat="server" HeaderText="Review Type" Bind="ReviewType.Code" />
  <wx:GridColumn id="gcTypeDescription" runat="server" HeaderText="Description" Bind="ReviewType.Description" />
  <wx:GridColumn id="gcTypeApplicationType" runat="server" HeaderText="Application Type" Bind="ReviewType.ApplicationType.ApplicationType" />
</wx:Grid>
