<%@ Control Language="c#" Inherits="Welririx.CDR.Project.ProjReviewPlanTrackingTab" %>
<wx:UserControlContainer id="uccConditionGrid" runat="server" AppletMoniker="Welririx.CDR.AssignedPlanCopyApplet" />
