<%@ Control Language="c#" Inherits="Welririx.CDR.Project.ProjReviewInfoTab" %>
<wx:GroupBox id="gbApplication" runat="server" Caption="Application">
  <wx:EditBox id="ebAPNo" runat="server" Caption="A/P #" Bind="Review.ProjectApplication.ApplicationNumber" Enabled="false" />
  <wx:EditBox id="ebApplicationType" runat="server" Caption="Application Type" Bind="Review.ProjectApplication.ApplicationType.ApplicationType" Enabled="false" />
  <wx:EditBox id="ebProjectArea" runat="server" Caption="Description" Bind="Review.ProjectApplication.Description" Enabled="false" />
  <wx:EditBox id="ebWorkType" runat="server" Caption="Work Type" />
  <wx:EditBox id="ebWorkTypeDesc" runat="server" Caption="Work Type Description" />
  <wx:EditBox id="ebOccupancyType" runat="server" Caption="Occupancy Type" />
  <wx:EditBox id="ebOccupancyTypeDesc" runat="server" Caption="Occupancy Description" />
  <wx:EditBox id="ebPriority" runat="server" Caption="Priority" />
  <wx:EditBox id="ebPriorityDesc" runat="server" Caption="Priority Description" />
  <wx:EditBox id="ebNoOfProjs" runat="server" Caption="No. of Projects" />
  <wx:EditBox id="ebNoOfPages" runat="server" Caption="No. of Pages" />
  <wx:EditBox id="ebDeclaredValuation" runat="server" Caption="Declared Valuation" />
  <wx:EditBox id="ebCalculatedValuation" runat="server" Caption="Calculated Valuation" />
  <wx:EditBox id="ebSizeArea" runat="server" Caption="Size" />
  <wx:EditBox id="ebUOM" runat="server" Caption="Unit" />
  <wx:EditBox id="ebSizeDescription" runat="server" Caption="Size Description" />
  <wx:EditBox id="ebPhaseName" runat="server" Caption="Phase Name" />
  <wx:EditBox id="ebPhaseNumber" runat="server" Caption="Phase #" />
  <wx:EditBox id="ebSubdivision" runat="server" Caption="Subdivision" />
  <wx:HTMLComments id="ebComments" runat="server" />
</wx:GroupBox>
