<%@ Page Language="c#" AutoEventWireup="false" Inherits="bbs.Manage.ForumSort" %>
<html>
<head>
	<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
	<title>分类内论坛排序</title>
	<link href="../skin/default/style.css" type="text/css" rel="stylesheet" />
</head>
<body>
	<h3>分类内论坛排序</h3>
	<asp:Literal id="str" runat="server" />
	<p><a href="Boards.aspx">返回</a></p>
</body>
</html>
