<%@ Page Language="c#" AutoEventWireup="false" Inherits="bbs.Login" %>
<html>
<head>
	<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
	<title>留言板登入</title>
</head>
<body>
	<form runat="server">
		<asp:Label id="lblAccount" runat="server" Text="帳號：" /><asp:TextBox id="txtAccount" runat="server" /><br />
		<asp:Label id="lblPassword" runat="server" Text="密碼：" /><asp:TextBox id="txtPassword" runat="server" TextMode="Password" /><br />
		<asp:Button id="btnLogin" runat="server" Text="登入" />
	</form>
</body>
</html>
