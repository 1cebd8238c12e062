<%@ Page Language="c#" AutoEventWireup="false" Inherits="bbs.Manage.SearchUser" %>
<html>
<head>
	<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
	<title>用户管理</title>
	<link href="../skin/default/style.css" type="text/css" rel="stylesheet" />
	<script type="text/javascript" src="../images/jscript/ng.js"></script>
</head>
<body>
	<h3>用户管理</h3>
	<p>按用户名首字：<asp:Literal id="nameOnelist" runat="server" /></p>
	<form runat="server">按身份：<asp:DropDownList id="usertype" runat="server" AutoPostBack="true"><asp:ListItem Value="">请选择</asp:ListItem><asp:ListItem>管理员</asp:ListItem><asp:ListItem>总版主</asp:ListItem><asp:ListItem>版主</asp:ListItem><asp:ListItem>认证用户</asp:ListItem><asp:ListItem>禁止发言用户</asp:ListItem><asp:ListItem>屏蔽发言用户</asp:ListItem></asp:DropDownList></form>
	<asp:Literal id="userlist" runat="server" />
</body>
</html>
