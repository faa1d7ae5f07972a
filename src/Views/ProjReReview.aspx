<%@ Page Language="c#" Inherits="Welririx.CDR.Project.ProjReReview" %>
<wx:NavigationBar id="NBProjReReview" runat="server">
  <wx:Button id="btnReReviewOkay" runat="server" Text="OK" OnClick="OnReReviewOkay" />
  <wx:Button id="btnReReviewCancel" runat="server" Text="Cancel" OnClick="OnCancelClick" />
</wx:NavigationBar>
<wx:TextTemplate id="ttNextSchedInfo" runat="server" />
<wx:GroupBox id="Groupbox5" runat="server" Caption="Next Review">
  <wx:EditBox id="ebIssuedDate" runat="server" Caption="Issued" Bind="ReReview.IssuedDateTime" DataType="DateTime" />
  <wx:EditBox id="ebDueDate" runat="server" Caption="Due" Bind="ReReview.DueDate" DataType="DateTime" />
  <wx:EditBox id="ebDepartment" runat="server" Caption="Department" Bind="ReReview.Department" />
  <wx:EditBox id="ebAssign" runat="server" Caption="Assign To" Bind="ReReview.AssignedTo.EmployeeID" />
  <wx:HTMLComments id="hcComments" runat="server" Bind="ReReview.Comments" />
</wx:GroupBox>
