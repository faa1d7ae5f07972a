<%@ Page Language="c#" Inherits="Welririx.CDR.Project.ProjResolveReviewProblems" %>
<form id="form1" runat="server">
<wx:GroupArea id="gbViolatedCode" runat="server" Caption="Resolution of the selected problems">
  <wx:EditBox id="ebResolveCode" runat="server" Caption="Resolution" Bind="ReviewProblem.Resolution.Code" Required="true" />
  <wx:EditBox id="ebResolutionDateTime" runat="server" Caption="Resolved" Bind="ReviewProblem.ResolutionDate" DataType="DateTime" Required="true" />
  <wx:EditBox id="ebResolvedBy" runat="server" Caption="Resolved By" Bind="ReviewProblem.ResolvedBy.EmployeeID" />
  <wx:EditBox id="ebResolvedVersion" runat="server" Caption="Resolution Version" Bind="ReviewProblem.ResolutionVersion" />
</wx:GroupArea>
<wx:GroupBox id="gbHtmlComments" runat="server" Caption="Comments">
  <wx:HTMLComments id="htmlReviewProblemsComments" runat="server" Bind="ReviewProblem.Comments" />
</wx:GroupBox>
<wx:Button id="btSave" runat="server" Text="Save" OnClick="OnClickSave" />
</form>
