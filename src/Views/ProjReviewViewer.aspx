<%@ Page Language="c#" Inherits="Welririx.CDR.Project.ProjReviewViewer" %>
<wx:NavigationBar id="nbProjReviewViewer" runat="server">
  <wx:Button id="btPrevious" runat="server" Text="Previous" OnClick="InfoPreviousButtonClicked" />
  <wx:Button id="btNext" runat="server" Text="Next" OnClick="InfoNextButtonClicked" />
  <wx:Button id="btEdit" runat="server" Text="Edit" OnClick="InfoEditButtonClicked" />
  <wx:Button id="btSave" runat="server" Text="Save" OnClick="UpdateRule" />
  <wx:Button id="btReports" runat="server" Text="Reports" />
  <wx:Button id="btAction" runat="server" Text="Action">
    <wx:DropDownItem id="mcProjRecordResults" runat="server" Text="Record Results" OnClick="OnProjRecordResults" />
    <wx:DropDownItem id="mcApplicationViewer" runat="server" Text="Application" OnClick="OnApplicationViewer" />
  </wx:Button>
</wx:NavigationBar>
<wx:NavigationBar id="NavigationBar1" runat="server" />
<wx:GroupBox id="GroupBox1" runat="server" Caption="Review">
  <wx:EditBox id="ebReviewNo" runat="server" Caption="Review #" Bind="Review.ReviewKey" Enabled="false" />
  <wx:EditBox id="ebReviewType" runat="server" Caption="Review Type" Bind="Review.ReviewType.Code" Enabled="false" />
  <wx:EditBox id="ebReviewTypeNo" runat="server" Caption="Review Type #" Bind="Review.ReviewTypeNumber" Enabled="false" />
  <asp:TextBox id="TextBox1" runat="server" Visible="false" />
  <asp:Label id="Label1" runat="server" Text="" />
  <wx:Label id="PlanCopyMsg" runat="server" Text="" />
</wx:GroupBox>
<wx:Grid id="gridApplicants" runat="server" Visible="false">
  <wx:GridColumn id="gcPrimaryApplicant" runat="server" HeaderText="Primary" />
  <wx:GridColumn id="gcApplicantCapacity" runat="server" HeaderText="Capacity" />
  <wx:GridColumn id="gcApplicantCapacityType" runat="server" HeaderText="Capacity Type" />
  <wx:GridColumn id="gcApplicantCoName" runat="server" HeaderText="Company" />
  <wx:GridColumn id="gcApplicantEffective" runat="server" HeaderText="Effective" />
  <wx:GridColumn id="gcApplicantExpire" runat="server" HeaderText="Expire" />
  <wx:GridColumn id="gcApplicantComments" runat="server" HeaderText="Comments" />
</wx:Grid>
<wx:TabPane id="tpApplInfo" runat="server">
  <wx:TabPage id="tabPage1" runat="server" Title="Review" OnClick="Rule_swpReview" />
  <wx:TabPage id="tabPage2" runat="server" Title="Application Info" OnClick="Rule_swpInfo" />
  <wx:TabPage id="tabPage3" runat="server" Title="Site" OnClick="Rule_swpSite" Moniker="Welririx.CDR.Project.ProjReviewViewerApplet" Method="Rule_swpSite" />
  <wx:TabPage id="tabHistory" runat="server" Title="History" OnClick="Rule_swHistory" />
  <wx:TabPage id="tpgReviewDetailsPage" runat="server" Title="Review Details" OnClick="Rule_swpReviewDetails" />
  <wx:TabPage id="tpgApplDetailsPage" runat="server" Title="Application Details" OnClick="Rule_swpApplicationDetails" />
  <wx:TabPage id="tabPage4" runat="server" Title="Results" OnClick="Rule_swpResults" />
  <wx:TabPage id="tabPage7" runat="server" Title="Log" OnClick="Rule_swpLog" />
  <wx:TabPage id="tabPage5" runat="server" Title="Problems" OnClick="Rule_swpProblems" Moniker="Welririx.CDR.Project.ProjReviewViewerApplet" Method="Rule_swpProblems" />
  <wx:TabPage id="tpgPlanTracking" runat="server" Title="Plan Tracking" OnClick="Rule_swpPlanTracking" />
  <wx:TabPage id="tabPage6" runat="server" Title="Attachments" OnClick="Rule_swpAttachments" />
  <wx:TabPage id="tabPageHidden" runat="server" Title="No Access" OnClick="Rule_swpPermission" Visible="false" />
</wx:TabPane>
