<%@ Page Language="c#" AutoEventWireup="false" Inherits="bbs.Admin.admin_login" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>管理员登录</title></head>
<body>
<form runat="server">
	管理员：<asp:TextBox id="txtLoginName" runat="server" /><asp:RequiredFieldValidator id="RequiredFieldValidator1" runat="server" ControlToValidate="txtLoginName" ErrorMessage="请输入用户名" /><br />
	密码：<asp:TextBox id="txtPWD" runat="server" TextMode="Password" /><asp:RequiredFieldValidator id="RequiredFieldValidator2" runat="server" ControlToValidate="txtPWD" ErrorMessage="请输入密码" /><br />
	验证码：<asp:TextBox id="txtCOD" runat="server" Columns="4" /><asp:Image id="Image1" runat="server" ImageUrl="../forum/gif.aspx" /><br />
	<asp:Button id="btnLogin" runat="server" Text="登录" /> <asp:HyperLink id="HyperLink1" runat="server" NavigateUrl="../default.aspx">论坛首页</asp:HyperLink>
</form>
</body>
</html>
