<%@ Page Language="c#" AutoEventWireup="false" Inherits="bbs.Admin.admin_wel" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>论坛管理</title></head>
<body>
<p>欢迎您，<asp:Label id="Label1" runat="server" /></p>
<p><a href="FunctionList.aspx">版面管理</a> | <a href="ForumList.aspx">帖子管理</a> | <a href="UserList.aspx">用户管理</a> | <a href="link.aspx">友情链接</a> | <a href="OperatorList.aspx">用户列表</a> | <a href="TopicList.aspx">主题列表</a> | <a href="admin_main.aspx">修改密码</a> | <asp:HyperLink id="HyperLink1" runat="server" NavigateUrl="SignOut.aspx">退出</asp:HyperLink></p>
</body>
</html>
