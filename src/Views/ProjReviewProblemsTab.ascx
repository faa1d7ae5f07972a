<%@ Control Language="c#" Inherits="Welririx.CDR.Project.projReviewProblemsTab" %>
<wx:UserControlContainer id="uccProbLogGrids" runat="server" AppletMoniker="Welririx.CDR.Project.ProjReviewProbLogGridsApplet" />
