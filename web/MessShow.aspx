<%@ Page Language="c#" AutoEventWireup="false" Inherits="bbs.MessShow" %>
<html>
<head>
	<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
	<title><asp:Literal id="ietitle" runat="server" /></title>
	<asp:Literal id="iecss" runat="server" />
</head>
<body>
	<form runat="server">
	<asp:Table id="Table1" runat="server" Width="100%" CellPadding="4" CellSpacing="1" CssClass="i_table">
		<asp:TableRow CssClass="i_titlebar"><asp:TableCell>查看短消息</asp:TableCell></asp:TableRow>
		<asp:TableRow CssClass="i_all_color2"><asp:TableCell><asp:HyperLink id="i_msg_reply" runat="server">回复</asp:HyperLink> | <asp:HyperLink id="i_msg_fw" runat="server">转发</asp:HyperLink> | <asp:LinkButton id="i_msg_delete" runat="server">删除</asp:LinkButton> | <a href="Messages.aspx">收件箱</a></asp:TableCell></asp:TableRow>
		<asp:TableRow CssClass="i_all_color1"><asp:TableCell /></asp:TableRow>
		<asp:TableRow CssClass="i_all_color2"><asp:TableCell /></asp:TableRow>
	</asp:Table>
	<asp:Table id="Table2" runat="server" Width="100%" CellPadding="4" CellSpacing="1" CssClass="i_table">
		<asp:TableRow CssClass="i_all_color1"><asp:TableCell><asp:Label id="msg" runat="server" /> <asp:HyperLink id="backlink" runat="server" /></asp:TableCell></asp:TableRow>
	</asp:Table>
	</form>
</body>
</html>
