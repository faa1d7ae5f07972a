<%@ Page Language="c#" Inherits="Welririx.CDR.Project.ProjReviewLogGridUpdate" %>
<form id="Form1" runat="server">
  <wx:NavigationBar id="NavigationBar1" runat="server" />
  <wx:GroupBox id="GroupBox1" runat="server" Caption="Log Entry">
    <wx:EditBox id="ebLogType" runat="server" Caption="Log Type" Bind="Log.LogType.Code" />
    <wx:EditBox id="ebLogFromDate" runat="server" Caption="From" Bind="Log.StartDateTime" DataType="DateTime" />
    <wx:EditBox id="ebLogToDate" runat="server" Caption="To" Bind="Log.StopDateTime" DataType="DateTime" />
    <wx:EditBox id="ebTotalTime" runat="server" Caption="Total Time" Bind="Log.TotalTime" DataType="Decimal" />
    <wx:EditBox id="ebStartedBy" runat="server" Caption="Started By" Bind="Log.StartedBy.EmployeeID" />
    <wx:EditBox id="ebStoppedBy" runat="server" Caption="Stopped By" Bind="Log.StoppedBy.EmployeeID" />
  </wx:GroupBox>
  <wx:HTMLComments id="HTMLComments1" runat="server" Bind="Log.Comments" />
  <wx:Button id="btSave" runat="server" Text="Save" OnClick="OnClickSaveEventLog" />
  <wx:Button id="btClose" runat="server" Text="Close" OnClick="OnCloseLogGrid" />
</form>
