<%@ Control Language="c#" %>
<wx:GroupBox id="gbResults" runat="server" Caption="Results">
  <wx:EditBox id="ebResultCode" runat="server" Caption="Result" Bind="Review.ReviewResult.Code" Enabled="false" />
  <wx:EditBox id="ebResultDesc" runat="server" Caption="Description" Bind="Review.ReviewResult.Description" Enabled="false" />
  <wx:EditBox id="ebResultDate" runat="server" Caption="Result Date" Bind="Review.ResultDateTime" Enabled="false" />
  <wx:EditBox id="ebResultBy" runat="server" Caption="Result By" Bind="Review.ResultBy.EmployeeID" Enabled="false" />
  <wx:EditBox id="ebStartDate" runat="server" Caption="Started" Bind="Review.StartDateTime" Enabled="false" />
  <wx:EditBox id="ebCompletedDate" runat="server" Caption="Completed" Bind="Review.CompletedDateTime" Enabled="false" />
  <wx:EditBox id="ebActualTime" runat="server" Caption="Actual Time" Bind="Review.ActualTime" Enabled="false" />
</wx:GroupBox>
