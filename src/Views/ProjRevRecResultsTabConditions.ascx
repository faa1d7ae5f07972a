<%@ Control Language="c#" %>
<!-- The applet loads this tab and names no component or applet for its content. -->
<wx:GroupBox id="gbConditions" runat="server" Caption="Conditions" />
