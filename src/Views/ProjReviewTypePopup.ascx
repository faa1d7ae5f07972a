<%@ Control Language="c#" %>
<wx:GroupBox id="gbSearchCriteria" runat="server" Caption="Search Criteria">
  <wx:EditBox id="ebReviewTypeCode" runat="server" Caption="Review Type" Bind="ReviewType.Code" />
  <wx:CheckBox id="ckEffectiveOnly" runat="server" Caption="Effective only" Checked="true" />
  <wx:Button id="btSearch" runat="server" Text="Search" OnClick="PerformSearch" />
</wx:GroupBox>
<wx:Grid id="gReviewTypes" runat="server">
  <wx:GridColumn id="gcReviewTypeKey" runat="server" HeaderText="Key" Bind="ReviewType.ReviewTypeKey" IsKey="true" />
  <wx:GridColumn id="gcDescription" runat="server" HeaderText="Description" Bind="ReviewType.Description" />
  <wx:GridColumn id="ReviewType" runat="server" HeaderText="Review Type" Bind="ReviewType.Code" />
  <wx:GridColumn id="gcApplicationType" runat="server" HeaderText="Application Type" Bind="ReviewType.ApplicationType.ApplicationType" HideAlways="true" />
</wx:Grid>
