<%@ Page Language="c#" AutoEventWireup="false" Inherits="bbs.Admin.editfunction" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>修改版面</title></head>
<body>
<form runat="server">
	<asp:Label id="Label1" runat="server" Text="修改版面" /><br />
	版面名称：<asp:TextBox id="FunctionName" runat="server" /><asp:RequiredFieldValidator id="RequiredFieldValidator1" runat="server" ControlToValidate="FunctionName" ErrorMessage="请输入版面名称" /><br />
	版面说明：<asp:TextBox id="FunctionDesc" runat="server" /><asp:RequiredFieldValidator id="RequiredFieldValidator2" runat="server" ControlToValidate="FunctionDesc" ErrorMessage="请输入版面说明" /><br />
	<asp:Button id="submit" runat="server" Text="提交" /> <asp:Button id="Button1" runat="server" Text="返回" CausesValidation="false" />
	<asp:HyperLink id="HyperLink1" runat="server" NavigateUrl="admin_wel.aspx">管理首页</asp:HyperLink>
</form>
</body>
</html>
