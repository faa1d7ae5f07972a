<%@ Page Language="c#" Inherits="Welririx.CDR.Project.ProjReviewResultCodePopup" %>
<wx:NavigationBar id="NBProjReviewResultCodePopup" runat="server">
  <wx:Button id="btSelect" runat="server" Text="Select" OnClick="OnReviewResultSelect" />
  <wx:Button id="btClose" runat="server" Text="Close" OnClick="OnReviewResultClose" />
</wx:NavigationBar>
<wx:GroupArea id="gaSearch" runat="server" Caption="Search">
  <wx:EditBox id="ebResultCode" runat="server" Caption="Code" Bind="ReviewResult.Code" />
  <wx:EditBox id="ebCodeDesc" runat="server" Caption="Description" Bind="ReviewResult.Description" />
  <wx:CheckBox id="ckEffectiveOnly" runat="server" Caption="Effective only" Checked="true" />
  <wx:Button id="btSearch" runat="server" Text="Search" OnClick="OnReviewResultSearch" />
  <wx:Button id="btClear" runat="server" Text="Clear" OnClick="OnClearSearchCriteria" />
</wx:GroupArea>
<wx:Grid id="gReviewResult" runat="server" Bind="ReviewResults">
  <wx:GridColumn id="gcCode" runat="server" HeaderText="Code" Bind="Code" IsKey="true" />
  <wx:GridColumn id="gcDescription" runat="server" HeaderText="Description" Bind="Description" />
  <wx:GridColumn id="gcEffectiveDate" runat="server" HeaderText="Effective" Bind="EffectiveDate" />
  <wx:GridColumn id="gcExpireDate" runat="server" HeaderText="Expires" Bind="ExpireDate" />
</wx:Grid>
