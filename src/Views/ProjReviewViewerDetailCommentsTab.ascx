<%@ Control Language="c#" Inherits="Welririx.CDR.Project.ProjReviewViewerDetailCommentsTab" %>
<wx:HTMLComments id="hcComments" runat="server" Bind="ReviewDetail.Comments" />
