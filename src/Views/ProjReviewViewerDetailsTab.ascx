<%@ Control Language="c#" Inherits="Welririx.CDR.Project.ProjReviewViewerDetailsTab" %>
<wx:EditBox id="ebDetailType" runat="server" Caption="Detail Type" Bind="ReviewDetail.ReviewDetailType.Description" Enabled="false" />
<wx:EditBox id="ebDetailReviewType" runat="server" Caption="Review Type" Bind="ReviewDetail.Review.ReviewType.Code" Enabled="false" />
<wx:EditBox id="ebDetailApplication" runat="server" Caption="A/P #" Bind="ReviewDetail.Review.ProjectApplication.ApplicationNumber" Enabled="false" />
<wx:UserControlContainer id="UserControlUcc" runat="server" />
