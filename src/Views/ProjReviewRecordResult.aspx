<%@ Page Language="c#" Inherits="Welririx.CDR.Project.ProjReviewRecordResult" %>
<wx:NavigationBar id="nbProjReviewRecordResult" runat="server">
  <wx:Button id="btnAssignReview" runat="server" Text="Save" OnClick="OnRecordResultSave" />
  <wx:Button id="btnSaveClose" runat="server" Text="Save &amp; Close" OnClick="OnClickRecordCodeViolationSaveAndClose" />
  <wx:Button id="btnClose" runat="server" Text="Close" OnClick="OnClose" />
  <wx:Button id="btnApplicationViewer" runat="server" Text="Application" OnClick="OnApplicationViewer" />
</wx:NavigationBar>
<!-- Navigation bars and inspection fields the code-behind declares; the review applet uses none of them. -->
<wx:NavigationBar id="nbPlanReviewRecordResult" runat="server" Visible="false" />
<wx:NavigationBar id="nbProjInspectionRecordResult" runat="server" Visible="false" />
<wx:EditBox id="ebInspectionNo" runat="server" Caption="Inspection #" Visible="false" />
<wx:EditBox id="ebInspectionType" runat="server" Caption="Inspection Type" Visible="false" />
<wx:GroupBox id="GroupBox1" runat="server" Caption="Review">
  <wx:EditBox id="ebApplicationNumber" runat="server" Caption="A/P #" Bind="Review.ProjectApplication.ApplicationNumber" Enabled="false" />
  <wx:EditBox id="ebReviewNo" runat="server" Caption="Review #" Bind="Review.ReviewKey" Enabled="false" />
  <wx:EditBox id="ebReviewType" runat="server" Caption="Review Type" Bind="Review.ReviewType.Code" Enabled="false" />
  <wx:EditBox id="ebReviewTypeNo" runat="server" Caption="#" Bind="Review.ReviewTypeNumber" Enabled="false" />
  <wx:UserControlContainer id="uccPlanCopy" runat="server" AppletMoniker="Welririx.CDR.AssignedPlanCopyApplet" />
</wx:GroupBox>
<wx:TabPane id="tpResultInfo" runat="server">
  <wx:TabPage id="tpgResults" runat="server" Title="Results" Moniker="Welririx.CDR.Project.ProjReviewRecordResultApplet" Method="Rule_swpResults" />
  <wx:TabPage id="tpgProblems" runat="server" Title="Problems" Moniker="Welririx.CDR.Project.ProjReviewRecordResultApplet" Method="Rule_swpProblems" />
  <wx:TabPage id="tpgConditions" runat="server" Title="Conditions" Moniker="Welririx.CDR.Project.ProjReviewRecordResultApplet" Method="Rule_swpConditions" />
  <wx:TabPage id="tpgComments" runat="server" Title="Comments" OnClick="Rule_swpComments" />
  <wx:TabPage id="tpgLog" runat="server" Title="Log" OnClick="Rule_swpLog" />
  <wx:TabPage id="tpgReviewDetailsPage" runat="server" Title="Review Details" OnClick="Rule_swpReviewDetails" />
  <wx:TabPage id="tpgApplDetailsPage" runat="server" Title="Application Details" OnClick="Rule_swpApplicationDetails" />
  <wx:TabPage id="tpgPlanTracking" runat="server" Title="Plan Tracking" OnClick="Rule_swpPlanTracking" />
  <wx:TabPage id="tpgAttachments" runat="server" Title="Attachments" OnClick="Rule_swpAttachments" />
</wx:TabPane>
