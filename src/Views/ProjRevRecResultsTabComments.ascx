<%@ Control Language="c#" %>
<wx:HTMLComments id="hcReviewComments" runat="server" Bind="Review.Comments" />
