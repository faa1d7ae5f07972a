<%@ Control Language="c#" Inherits="Welririx.CDR.Project.ProjReviewNoAccessTab" %>
<wx:Label id="lblNoAccess" runat="server" Text="You do not have access to view the information of this review." />
