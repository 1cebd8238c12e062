<%@ Page Language="c#" AutoEventWireup="false" Inherits="bbs.RePass" %>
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
		<asp:TableRow CssClass="i_titlebar"><asp:TableCell ColumnSpan="2">找回密码：填写用户名和注册时的电子邮件地址，新密码将发送到该地址</asp:TableCell></asp:TableRow>
		<asp:TableRow CssClass="i_all_color1"><asp:TableCell Width="150">用户名：</asp:TableCell><asp:TableCell><asp:TextBox id="username" runat="server" MaxLength="12" /></asp:TableCell></asp:TableRow>
		<asp:TableRow CssClass="i_all_color2"><asp:TableCell>电子邮件：</asp:TableCell><asp:TableCell><asp:TextBox id="email" runat="server" MaxLength="50" /> <asp:Button id="sendnow" runat="server" Text="发送新密码" /></asp:TableCell></asp:TableRow>
	</asp:Table>
	<asp:Table id="Table2" runat="server" Width="100%" CellPadding="4" CellSpacing="1" CssClass="i_table">
		<asp:TableRow CssClass="i_all_color1"><asp:TableCell><asp:Literal id="okmsg" runat="server" /> <a href="Login.aspx">登录</a></asp:TableCell></asp:TableRow>
	</asp:Table>
	</form>
	<uc:Footer id="myfooter" runat="server" />
</body>
</html>
