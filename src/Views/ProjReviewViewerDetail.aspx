<%@ Page Language="c#" %>
<wx:NavigationBar id="nbDetail" runat="server">
  <wx:Button id="btPrevious" runat="server" Text="Previous" OnClick="InfoPreviousButtonClicked" />
  <wx:Button id="btNext" runat="server" Text="Next" OnClick="InfoNextButtonClicked" />
  <wx:Button id="btnSave" runat="server" Text="Save" OnClick="OnSave" />
  <wx:Button id="btnSaveClose" runat="server" Text="Save &amp; Close" OnClick="OnClickSaveAndClose" />
</wx:NavigationBar>
<wx:GroupBox id="gbDetail" runat="server" Caption="Review Detail">
  <wx:EditBox id="ebDetailNo" runat="server" Caption="Detail #" Bind="ReviewDetail.ReviewDetailKey" Enabled="false" />
  <wx:EditBox id="ebDetailReviewNo" runat="server" Caption="Review #" Bind="ReviewDetail.Review.ReviewKey" Enabled="false" />
</wx:GroupBox>
<wx:TabPane id="tpViewerDetail" runat="server">
  <wx:TabPage id="tbDetail" runat="server" Title="Details" OnClick="Rule_swpDetails" />
  <wx:TabPage id="tbComment" runat="server" Title="Comments" OnClick="Rule_swpComments" />
</wx:TabPane>
