<%@ Control Language="c#" %>
<wx:GroupBox id="gbSite" runat="server" Caption="Site">
  <wx:EditBox id="ebAddress" runat="server" Caption="Address" Bind="Review.ProjectApplication.Address.AddressKey" OnPopup="OnAddressInfoViewer" />
  <wx:EditBox id="ebParcel" runat="server" Caption="Parcel" Bind="Review.ProjectApplication.Parcel.ParcelKey" OnPopup="OnParcelInfoViewer" />
  <wx:EditBox id="ebPropertyID" runat="server" Caption="Property" Bind="Review.ProjectApplication.Property.PropertyKey" OnPopup="OnPropertyInfoViewer" />
  <wx:EditBox id="ebAsset" runat="server" Caption="Asset" Bind="Review.ProjectApplication.Asset.AssetKey" OnPopup="OnAssetInfoViewer" />
  <wx:EditBox id="ebApplLocation" runat="server" Caption="Location" />
</wx:GroupBox>
