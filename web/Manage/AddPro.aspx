<%@ Page Language="c#" AutoEventWireup="false" Inherits="bbs.Manage.AddPro" %>
<html>
<head>
	<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
	<title>添加商品</title>
	<link href="../skin/default/style.css" type="text/css" rel="stylesheet" />
</head>
<body>
	<h3>添加商品</h3>
	<p><a href="../images/html/manage.htm">返回管理首页</a></p>
</body>
</html>
