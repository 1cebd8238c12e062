<%@ Control Language="c#" AutoEventWireup="false" Inherits="bbs.Footer" %>
<div align="center"><asp:Literal id="ad" runat="server" /></div>
<div align="center" class="i_footer">
	<asp:HyperLink id="boardname" runat="server" /> <asp:Label id="appuser" runat="server" /><br />
	Powered by <asp:HyperLink id="version" runat="server" /> &copy; <asp:HyperLink id="copyright" runat="server" />
</div>
