<%@ Page Language="c#" Inherits="Welririx.CDR.Project.ProjReviewResolveInfo" %>
<wx:NavigationBar id="NBProjResolveInfo" runat="server">
  <wx:Button id="btnResolveOkay" runat="server" Text="OK" OnClick="OnResolveOkay" />
  <wx:Button id="btnResolveCancel" runat="server" Text="Cancel" OnClick="OnCancelClick" />
</wx:NavigationBar>
<wx:TextTemplate id="ttResolveInfo" runat="server" />
<wx:EditBox id="EBResolution" runat="server" Caption="Resolution" Bind="ReviewProblem.Resolution.Code" />
<wx:EditBox id="EBResolveDateTime" runat="server" Caption="Resolved" Bind="ReviewProblem.ResolutionDate" DataType="DateTime" />
