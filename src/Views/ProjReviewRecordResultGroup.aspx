<%@ Page Language="c#" Inherits="Welririx.CDR.Project.ProjReviewRecordResultGroup" %>
<wx:NavigationBar id="nbReviewResults" runat="server">
  <wx:Button id="nbSave" runat="server" Text="Save" OnClick="OnRecordResultSave" />
  <wx:Button id="nbCancel" runat="server" Text="Close" OnClick="OnCancelClick" />
</wx:NavigationBar>
<wx:GroupBox id="gbMain" runat="server" Caption="Result for the selected reviews">
  <wx:EditBox id="ebRevResult" runat="server" Caption="Result" Bind="Review.ReviewResult.Code" OnPopup="OnResultCodePopup" />
  <wx:EditBox id="ebInspResultDate" runat="server" Caption="Result Date" Bind="Review.ResultDateTime" DataType="DateTime" />
  <wx:EditBox id="ebInspStartedDate" runat="server" Caption="Started" Bind="Review.StartDateTime" DataType="DateTime" />
  <wx:EditBox id="ebInspComplDate" runat="server" Caption="Completed" Bind="Review.CompletedDateTime" DataType="DateTime" />
  <wx:EditBox id="ebActualTime" runat="server" Caption="Actual Time" Bind="Review.ActualTime" DataType="Double" />
</wx:GroupBox>
<wx:Button id="btRecordProblems" runat="server" Text="Problems to Record" OnClick="Rule_swpCodeViolationsGrid" />
<wx:UserControlContainer id="uccSwap" runat="server" />
