<%@ Page Language="c#" AutoEventWireup="false" Inherits="bbs.Manage.UserKey" %>
<html>
<head>
	<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
	<title>用户管理</title>
	<link href="../skin/default/style.css" type="text/css" rel="stylesheet" />
	<script type="text/javascript" src="../images/jscript/ng.js"></script>
</head>
<body>
	<h3>用户管理</h3>
	<asp:Literal id="userlist" runat="server" />
	<p><a href="SearchUser.aspx">返回</a></p>
</body>
</html>
