<%@ Control Language="c#" Inherits="Welririx.CDR.Project.ProjReviewProblemsTab" %>
<wx:UserControlContainer id="uccProbLogGrids" runat="server" AppletMoniker="Welririx.CDR.Project.ProjReviewProbLogGridsApplet" />
