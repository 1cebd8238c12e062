<%@ Page Language="c#" AutoEventWireup="false" Inherits="bbs.Admin.admin_main" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>修改密码</title></head>
<body>
<form runat="server">
	原密码：<asp:TextBox id="oldpasswd" runat="server" TextMode="Password" /><asp:RequiredFieldValidator id="RequiredFieldValidator1" runat="server" ControlToValidate="oldpasswd" ErrorMessage="请输入原密码" /><br />
	新密码：<asp:TextBox id="passwd" runat="server" TextMode="Password" /><asp:RequiredFieldValidator id="RequiredFieldValidator2" runat="server" ControlToValidate="passwd" ErrorMessage="请输入新密码" /><br />
	确认新密码：<asp:TextBox id="repassword" runat="server" TextMode="Password" /><asp:RequiredFieldValidator id="RequiredFieldValidator3" runat="server" ControlToValidate="repassword" ErrorMessage="请再次输入新密码" /><asp:CompareValidator id="CompareValidator1" runat="server" ControlToValidate="repassword" ControlToCompare="passwd" ErrorMessage="两次密码不一致" /><br />
	<asp:Button id="Button1" runat="server" Text="修改" /> <asp:HyperLink id="HyperLink1" runat="server" NavigateUrl="admin_wel.aspx">返回</asp:HyperLink>
</form>
</body>
</html>
