<%@ Page Language="c#" AutoEventWireup="false" Inherits="bbs.Admin.SignOut" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>退出</title></head>
<body>
<p><asp:Label id="Label1" runat="server" Text="您已退出管理。" /> <a href="../default.aspx">论坛首页</a></p>
</body>
</html>
