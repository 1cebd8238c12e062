<%@ Page Language="c#" AutoEventWireup="false" Inherits="bbs.Manage.AllPro" %>
<html>
<head>
	<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
	<title>商品管理</title>
	<link href="../skin/default/style.css" type="text/css" rel="stylesheet" />
</head>
<body>
	<h3>商品管理</h3>
	<p><a href="../images/html/manage.htm">返回管理首页</a></p>
</body>
</html>
