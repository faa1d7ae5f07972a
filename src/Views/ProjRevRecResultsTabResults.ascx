<%@ Control Language="c#" %>
<wx:GroupBox id="gbResults" runat="server" Caption="Result">
  <wx:EditBox id="ebReviewResult" runat="server" Caption="Result" Bind="Review.ReviewResult.Code" OnPopup="OnResultCodePopup" />
  <wx:EditBox id="ebReviewResultDesc" runat="server" Caption="Description" Bind="Review.ReviewResult.Description" Enabled="false" />
  <wx:EditBox id="ebResultDate" runat="server" Caption="Result Date" Bind="Review.ResultDateTime" DataType="DateTime" />
  <wx:EditBox id="ebResultBy" runat="server" Caption="Result By" Bind="Review.ResultBy.EmployeeID" />
  <wx:EditBox id="ebStartDate" runat="server" Caption="Started" Bind="Review.StartDateTime" DataType="DateTime" />
  <wx:EditBox id="ebCompletedDate" runat="server" Caption="Completed" Bind="Review.CompletedDateTime" DataType="DateTime" />
  <wx:EditBox id="ebActualTime" runat="server" Caption="Actual Time" Bind="Review.ActualTime" DataType="Double" />
  <wx:EditBox id="ebAssignedTo" runat="server" Caption="Assigned To" Bind="Review.AssignedTo.EmployeeID" Enabled="false" />
  <wx:EditBox id="ebReviewDueDate" runat="server" Caption="Due" Bind="Review.DueDate" Enabled="false" />
</wx:GroupBox>
