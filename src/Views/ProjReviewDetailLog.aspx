<%@ Page Language="c#" Inherits="Welririx.CDR.Project.ProjReviewDetailLog" %>
<wx:NavigationBar id="nbDetail" runat="server">
  <wx:Button id="button1" runat="server" Text="Close" OnClick="CloseView" />
</wx:NavigationBar>
<wx:GroupBox id="GroupBox1" runat="server" Caption="Review Detail">
  <wx:EditBox id="ebDescription" runat="server" Caption="Detail Type" Bind="Detail.ReviewDetailType.Description" Enabled="false" />
</wx:GroupBox>
<wx:Grid id="gDetailsLog" runat="server" Bind="DetailLog">
  <wx:GridColumn id="gridColumn1" runat="server" HeaderText="Date" Bind="LogDateTime" />
  <wx:GridColumn id="gridColumn2" runat="server" HeaderText="Description" Bind="Description" />
  <wx:GridColumn id="gridColumn3" runat="server" HeaderText="Entered By" Bind="EnteredBy" />
  <wx:GridColumn id="gcDetailLogKey" runat="server" HeaderText="Log #" Bind="ReviewDetailLogKey" IsKey="true" HideAlways="true" />
</wx:Grid>
