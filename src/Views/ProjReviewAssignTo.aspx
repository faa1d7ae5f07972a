<%@ Page Language="c#" Inherits="Welririx.CDR.Project.ProjReviewAssignTo" %>
<wx:NavigationBar id="nbBldgReviewAssignTo" runat="server" />
<wx:GroupBox id="GroupBox1" runat="server" Caption="Assign To">
  <wx:CheckBox id="cbAssignToEmp" runat="server" Caption="Assign to employee" />
  <wx:EditBox id="ebAssignedTo" runat="server" Caption="Assign To" Bind="Review.AssignedTo.EmployeeID" />
  <wx:CheckBox id="cbAssignToDepartment" runat="server" Caption="Assign to department" />
  <wx:EditBox id="ebAssignToDepartment" runat="server" Caption="Department" Bind="Review.Department" />
</wx:GroupBox>
<wx:Button id="btSave" runat="server" Text="Save" OnClick="OnAssignToSave" />
<wx:Button id="btCancel" runat="server" Text="Cancel" OnClick="OnAssignToCancel" />
