<%@ Control Language="c#" AutoEventWireup="false" Inherits="bbs.shop.footer" %>
<div align="center" class="i_footer">
	<asp:Label id="boardname" runat="server" /><br />
	Powered by <asp:HyperLink id="version" runat="server" /> &copy; <asp:HyperLink id="copyright" runat="server" />
</div>
