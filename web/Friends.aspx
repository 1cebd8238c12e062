<%@ Page Language="c#" AutoEventWireup="false" Inherits="bbs.Friends" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="Footer.ascx" %>
<html>
<head>
	<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
	<title><asp:Literal id="ietitle" runat="server" /></title>
	<asp:Literal id="iecss" runat="server" />
</head>
<body>
	<uc:Header id="myheader" runat="server" />
	<asp:Table id="Table1" runat="server" Width="100%" CellPadding="3" CellSpacing="1" CssClass="i_table">
		<asp:TableRow CssClass="i_titlebar"><asp:TableCell ColumnSpan="8">我的好友</asp:TableCell></asp:TableRow>
		<asp:TableRow CssClass="i_all_color2" HorizontalAlign="Center"><asp:TableCell Width="40">在线</asp:TableCell><asp:TableCell>用户名</asp:TableCell><asp:TableCell>短消息</asp:TableCell><asp:TableCell>邮件</asp:TableCell><asp:TableCell>ICQ</asp:TableCell><asp:TableCell>QQ</asp:TableCell><asp:TableCell>主页</asp:TableCell><asp:TableCell>删除</asp:TableCell></asp:TableRow>
	</asp:Table>
	<uc:Footer id="myfooter" runat="server" />
</body>
</html>
