<%@ Control Language="c#" %>
<wx:Button id="btAddReviewDetail" runat="server" Text="Add" OnClick="OnAddReviewDetail" />
<wx:Grid id="gridReviewDetails" runat="server" Bind="Review.ReviewDetails">
  <wx:GridColumn id="gcReviewDetailKey" runat="server" HeaderText="Detail #" Bind="ReviewDetailKey" IsKey="true" />
  <wx:GridColumn id="gcReviewDetailType" runat="server" HeaderText="Detail Type" Bind="ReviewDetailType.Description" />
  <wx:GridColumn id="gcReviewDetailComments" runat="server" HeaderText="Comments" Bind="Comments" />
</wx:Grid>
