<%@ Control Language="c#" %>
<wx:UserControlContainer id="uccProblems" runat="server" AppletMoniker="Welririx.CDR.Project.ProjReviewProblemGridApplet" />
