<%@ Control Language="c#" Inherits="Welririx.CDR.Project.NoProjReviewProblemGrid" %>
<wx:Label id="Label1" runat="server" Text="The selected reviews have no open problems." />
