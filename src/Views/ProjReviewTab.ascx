<%@ Control Language="c#" %>
<wx:GroupArea id="gaReview" runat="server" Caption="Review">
  <wx:EditBox id="ebApplicationNo" runat="server" Caption="A/P #" Bind="Review.ProjectApplication.ApplicationNumber" Enabled="false" />
  <wx:EditBox id="ebReviewDesc" runat="server" Caption="Review Type" Bind="Review.ReviewType.Description" Enabled="false" />
  <wx:EditBox id="ebAssignedTo" runat="server" Caption="Assigned To" Bind="Review.AssignedTo.EmployeeID" Enabled="false" />
  <wx:EditBox id="ebDepartment" runat="server" Caption="Department" Bind="Review.Department" Enabled="false" />
  <wx:EditBox id="ebIssuedDate" runat="server" Caption="Issued" Bind="Review.IssuedDateTime" DataType="Date" Enabled="false" />
  <wx:EditBox id="ebDueDate" runat="server" Caption="Due" Bind="Review.DueDate" DataType="Date" Enabled="false" />
  <wx:HTMLComments id="hcReviewComments" runat="server" Bind="Review.Comments" Enabled="false" />
</wx:GroupArea>
