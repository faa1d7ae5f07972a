<%@ Control Language="c#" %>
<wx:Grid id="gridReviewDetails" runat="server" Bind="Review.ReviewDetails">
  <wx:GridColumn id="gcReviewDetailKey" runat="server" HeaderText="Detail #" Bind="ReviewDetailKey" IsKey="true" />
  <wx:GridColumn id="gcReviewDetailType" runat="server" HeaderText="Detail" Bind="ReviewDetailType.Description" />
</wx:Grid>
<wx:Button id="btnAddReviewDetail" runat="server" Text="Add" OnClick="OnAddReviewDetail" />
