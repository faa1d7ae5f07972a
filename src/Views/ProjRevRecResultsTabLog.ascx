<%@ Control Language="c#" %>
<wx:UserControlContainer id="uccLog" runat="server" AppletMoniker="Welririx.CDR.Project.ProjReviewLogGridApplet" />
