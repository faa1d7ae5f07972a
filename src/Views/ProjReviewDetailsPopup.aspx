<%@ Page Language="c#" Inherits="Welririx.CDR.Project.ProjReviewDetailsPopup" %>
<wx:NavigationBar id="PageNavBar" runat="server">
  <wx:Button id="NavBarSelectButton" runat="server" Text="Select" OnClick="OnGridSelected" />
</wx:NavigationBar>
<wx:Grid id="ReviewDetailTypeGrid" runat="server" OnSelect="OnRowSelected">
  <wx:GridColumn id="intName" runat="server" HeaderText="Key" Bind="ReviewDetailType.ReviewDetailTypeKey" IsKey="true" />
  <wx:GridColumn id="gridColumn1" runat="server" HeaderText="Description" Bind="ReviewDetailType.Description" />
  <wx:GridColumn id="gridColumn2" runat="server" HeaderText="Add-On Condition" Bind="ReviewDetailType.AddOnConditionFormula.HandlerDisplayName" />
  <wx:GridColumn id="gridColumn3" runat="server" HeaderText="Order" Bind="ReviewDetailType.DisplayOrder" HideAlways="true" />
  <wx:GridColumn id="gridColumn4" runat="server" HeaderText="Page" Bind="ReviewDetailType.PagePath" HideAlways="true" />
  <wx:GridColumn id="gridColumn5" runat="server" HeaderText="Class" Bind="ReviewDetailType.ClassName" HideAlways="true" />
  <wx:GridColumn id="gridColumn6" runat="server" HeaderText="Access" Bind="ReviewDetailType.AccessItem" HideAlways="true" />
</wx:Grid>
<wx:Button id="button1" runat="server" Text="OK" OnClick="OnGridSelected" />
<wx:Button id="button2" runat="server" Text="Cancel" OnClick="CloseModalView" />
<wx:Button id="button3" runat="server" Text="Help" Visible="false" />
