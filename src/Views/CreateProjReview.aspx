<%@ Page Language="c#" Inherits="Welririx.CDR.Project.CreateProjReview" %>
<wx:NavigationBar id="nbCreateProjReview" runat="server" />
<wx:GroupBox id="GroupBox1" runat="server" Caption="Review">
  <wx:EditBox id="ebApplicationNumber" runat="server" Caption="A/P #" Bind="Review.ProjectApplication.ApplicationNumber" Required="true" OnPopup="ProjApplicationsPopup" />
  <wx:EditBox id="ebReviewType" runat="server" Caption="Review Type" Bind="Review.ReviewType.Code" Required="true" OnPopup="SaveProjReview" />
  <wx:EditBox id="ebReviewDescription" runat="server" Caption="Description" Bind="Review.ReviewType.Description" />
  <wx:EditBox id="ebAssignedTo" runat="server" Caption="Assigned To" Bind="Review.AssignedTo.EmployeeID" />
  <wx:EditBox id="ebDepartment" runat="server" Caption="Department" Bind="Review.Department" />
  <wx:EditBox id="ebIssuedDate" runat="server" Caption="Issued" Bind="Review.IssuedDateTime" DataType="Date" />
  <wx:EditBox id="ebDueDate" runat="server" Caption="Due" Bind="Review.DueDate" DataType="Date" />
</wx:GroupBox>
<wx:GroupBox id="Groupbox2" runat="server" Caption="Result">
  <wx:EditBox id="ebReviewActualTime" runat="server" Caption="Actual Time" Bind="Review.ActualTime" />
  <wx:EditBox id="ebReviewResult" runat="server" Caption="Result" Bind="Review.ReviewResult.Code" OnPopup="OnResultCodePopup" />
</wx:GroupBox>
<wx:HTMLComments id="hcComments" runat="server" Bind="Review.Comments" />
<wx:AttachmentsCtl id="AttachmentsCtl1" runat="server" />
<wx:Button id="btSave" runat="server" Text="Save" OnClick="SaveProjReview" />
