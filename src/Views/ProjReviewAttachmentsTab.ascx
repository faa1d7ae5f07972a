<%@ Control Language="c#" %>
<wx:AttachmentsCtl id="AttachmentsCtl1" runat="server" />
<wx:Grid id="gridAttachments" runat="server" Bind="Review.ReviewAttachments">
  <wx:GridColumn id="gcAttachmentKey" runat="server" HeaderText="Attachment #" Bind="ReviewAttachmentKey" IsKey="true" />
  <wx:GridColumn id="gcAttachmentFile" runat="server" HeaderText="File" Bind="FileName" />
</wx:Grid>
