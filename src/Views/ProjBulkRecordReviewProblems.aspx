<%@ Page Language="c#" Inherits="Welririx.CDR.Project.ProjBulkRecordReviewProblems" %>
<form id="Form1" runat="server">
<wx:NavigationBar id="NavigationBar1" runat="server" />
<wx:GroupArea id="gbCodeViolationSearch" runat="server" Caption="Search Code Violations">
  <wx:EditBox id="ebCodeViol" runat="server" Caption="Code" />
  <wx:EditBox id="ebDescription" runat="server" Caption="Description" />
  <wx:EditBox id="ebCVGroup" runat="server" Caption="Group" />
  <wx:CheckBox id="ckEffectiveOnly" runat="server" Caption="Effective only" Checked="true" />
  <wx:Button id="btSearch" runat="server" Text="Search" OnClick="OnClickSearch" />
</wx:GroupArea>
<wx:GroupArea id="gbCodeViolationSearchGrid" runat="server" Caption="Code Violations">
  <wx:Grid id="gdSearch" runat="server" Bind="CodeViolations" MultiSelect="true">
    <wx:GridColumn id="gcCodeViol" runat="server" HeaderText="Code" Bind="Code" IsKey="true" />
    <wx:GridColumn id="gcCVGrp" runat="server" HeaderText="Group" Bind="CodeViolationGroup.Code" />
    <wx:GridColumn id="gcDescription" runat="server" HeaderText="Description" Bind="Description" />
    <wx:GridColumn id="gcCodeViolText" runat="server" HeaderText="Text" Bind="CodeText" />
    <wx:GridColumn id="gcEffDate" runat="server" HeaderText="Effective" Bind="EffectiveDate" />
    <wx:GridColumn id="gcExpDate" runat="server" HeaderText="Expires" Bind="ExpireDate" />
  </wx:Grid>
</wx:GroupArea>
<wx:GroupArea id="gbViolatedCode" runat="server" Caption="Problem">
  <wx:EditBox id="ebViolatedDateTime" runat="server" Caption="Recorded" Bind="ReviewProblem.RecordedDate" Required="true" />
  <wx:EditBox id="ebViolatedStatus" runat="server" Caption="Resolution" Bind="ReviewProblem.Resolution.Code" />
  <wx:EditBox id="ebViolatedStatusDateTime" runat="server" Caption="Resolved" Bind="ReviewProblem.ResolutionDate" />
  <wx:EditBox id="ebViolatedLocation" runat="server" Caption="Recorded Version" Bind="ReviewProblem.RecordedVersion" />
</wx:GroupArea>
<wx:GroupBox id="gbHtmlComments" runat="server" Caption="Comments">
  <wx:HTMLComments id="htmlCodeViolationComments" runat="server" Bind="ReviewProblem.Comments" />
</wx:GroupBox>
<wx:Grid id="gdCodeViolation" runat="server">
  <wx:GridColumn id="gcSavedRecordCounter" runat="server" HeaderText="#" IsKey="true" />
  <wx:GridColumn id="gcSavedCodeViol" runat="server" HeaderText="Recorded Code" />
  <wx:GridColumn id="gcSavedCVGrp" runat="server" HeaderText="Group" />
  <wx:GridColumn id="gcSavedDescription" runat="server" HeaderText="Description" />
  <wx:GridColumn id="gcSavedCodeViolText" runat="server" HeaderText="Text" />
  <wx:GridColumn id="gcSavedComments" runat="server" HeaderText="Comments" />
  <wx:GridColumn id="gcSavedEffDate" runat="server" HeaderText="Effective" />
  <wx:GridColumn id="gcSavedExpDate" runat="server" HeaderText="Expires" />
</wx:Grid>
<wx:Button id="btSave" runat="server" Text="Save" OnClick="OnProblemSave" />
<wx:Button id="btSaveClose" runat="server" Text="Save &amp; Close" OnClick="OnClickRecordProblemsSaveAndClose" />
<wx:Button id="btClose" runat="server" Text="Close" OnClick="OnCloseProblem" />
</form>
