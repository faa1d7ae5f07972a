<%@ Page Language="c#" Inherits="Welririx.CDR.ProjReviewProblem" %>
<wx:NavigationBar id="NBBldgConditions" runat="server" />
<wx:GroupBox id="GroupBox5" runat="server" Caption="Problem">
  <wx:EditBox id="ebProblem" runat="server" Caption="Problem" Bind="ReviewProblem.CodeViolation.Code" Required="true" />
  <wx:EditBox id="ebRecordedDateTime" runat="server" Caption="Recorded" Bind="ReviewProblem.RecordedDate" Required="true" />
  <wx:EditBox id="ebRecordedBy" runat="server" Caption="Recorded By" Bind="ReviewProblem.RecordedBy.EmployeeID" />
  <wx:EditBox id="ebRecordedVersion" runat="server" Caption="Recorded Version" Bind="ReviewProblem.RecordedVersion" />
  <wx:EditBox id="ebResolveCode" runat="server" Caption="Resolution" Bind="ReviewProblem.Resolution.Code" />
  <wx:EditBox id="ebResolutionDateTime" runat="server" Caption="Resolved" Bind="ReviewProblem.ResolutionDate" />
  <wx:EditBox id="ebResolvedBy" runat="server" Caption="Resolved By" Bind="ReviewProblem.ResolvedBy.EmployeeID" />
  <wx:EditBox id="ebResolvedVersion" runat="server" Caption="Resolution Version" Bind="ReviewProblem.ResolutionVersion" />
  <wx:HTMLComments id="HTMLComments2" runat="server" Bind="ReviewProblem.Comments" />
</wx:GroupBox>
<wx:Button id="btSave" runat="server" Text="Save" OnClick="OnProblemSave" />
<wx:Button id="btClose" runat="server" Text="Close" OnClick="OnCloseProblem" />
