<%@ Page Language="c#" AutoEventWireup="false" Inherits="bbs.TopMess" %>
<html>
<head>
	<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
	<title><asp:Literal id="ietitle" runat="server" /></title>
	<asp:Literal id="iecss" runat="server" />
</head>
<body>
	<form runat="server">
	<asp:Table id="Table1" runat="server" Width="100%" CellPadding="4" CellSpacing="1" CssClass="i_table">
		<asp:TableRow CssClass="i_titlebar"><asp:TableCell /></asp:TableRow>
		<asp:TableRow CssClass="i_all_color2"><asp:TableCell HorizontalAlign="Right"><asp:LinkButton id="dellink" runat="server">删除此公告</asp:LinkButton></asp:TableCell></asp:TableRow>
		<asp:TableRow CssClass="i_all_color1"><asp:TableCell /></asp:TableRow>
		<asp:TableRow CssClass="i_all_color2"><asp:TableCell /></asp:TableRow>
	</asp:Table>
	<asp:Table id="Table2" runat="server" Width="100%" CellPadding="4" CellSpacing="1" CssClass="i_table">
		<asp:TableRow CssClass="i_all_color1"><asp:TableCell HorizontalAlign="Center">公告已经删除 [<a href="javascript:window.close()">关闭窗口</a>]</asp:TableCell></asp:TableRow>
	</asp:Table>
	</form>
</body>
</html>
