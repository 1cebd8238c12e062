<%@ Page Language="c#" AutoEventWireup="false" Inherits="bbs.LoginSafe" %>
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
	<form runat="server">
	<asp:Table id="Table1" runat="server" Width="100%" CellPadding="4" CellSpacing="1" CssClass="i_table">
		<asp:TableRow CssClass="i_titlebar"><asp:TableCell ColumnSpan="2">保密论坛登录</asp:TableCell></asp:TableRow>
		<asp:TableRow CssClass="i_all_color1"><asp:TableCell Width="150">论坛密码：</asp:TableCell><asp:TableCell><asp:TextBox id="login_password" runat="server" TextMode="Password" /> <asp:Button id="loginnow" runat="server" Text="进入论坛" /></asp:TableCell></asp:TableRow>
	</asp:Table>
	</form>
	<uc:Footer id="myfooter" runat="server" />
</body>
</html>
