<%@ Page Language="c#" AutoEventWireup="false" Inherits="bbs.WebForm2" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>登录</title></head>
<body>
<form id="Form1" runat="server">
	<asp:Panel id="login" runat="server">
		用户名：<asp:TextBox id="txtLoginName" runat="server" /><asp:RequiredFieldValidator id="RequiredFieldValidator1" runat="server" ControlToValidate="txtLoginName" ErrorMessage="请输入用户名" /><br />
		密码：<asp:TextBox id="txtPWD" runat="server" TextMode="Password" /><asp:RequiredFieldValidator id="RequiredFieldValidator2" runat="server" ControlToValidate="txtPWD" ErrorMessage="请输入密码" /><br />
		<asp:Button id="btnLogin" runat="server" Text="登录" /> <asp:HyperLink id="HyperLink1" runat="server" NavigateUrl="forum/WebForm1.aspx">注册</asp:HyperLink>
	</asp:Panel>
	<asp:Panel id="Panel1" runat="server" Visible="false"><asp:Label id="Label1" runat="server" /> <a href="default.aspx">进入论坛</a></asp:Panel>
</form>
</body>
</html>
