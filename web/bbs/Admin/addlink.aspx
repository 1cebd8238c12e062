<%@ Page Language="c#" AutoEventWireup="false" Inherits="bbs.Admin.addlink" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>添加链接</title></head>
<body>
<form runat="server">
	<asp:Label id="Label1" runat="server" Text="友情链接" /><br />
	链接说明：<asp:TextBox id="LinkDEC" runat="server" /><asp:RequiredFieldValidator id="RequiredFieldValidator1" runat="server" ControlToValidate="LinkDEC" ErrorMessage="请输入链接说明" /><br />
	链接地址：<asp:TextBox id="Link_URL" runat="server" /><asp:RequiredFieldValidator id="RequiredFieldValidator2" runat="server" ControlToValidate="Link_URL" ErrorMessage="请输入链接地址" /><br />
	<asp:Button id="submit" runat="server" Text="提交" /> <asp:Button id="Button1" runat="server" Text="返回" CausesValidation="false" />
	<asp:HyperLink id="HyperLink1" runat="server" NavigateUrl="admin_wel.aspx">管理首页</asp:HyperLink>
</form>
</body>
</html>
