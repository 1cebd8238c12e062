<%@ Page Language="c#" AutoEventWireup="false" Inherits="bbs.Manage.SortClass" %>
<html>
<head>
	<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
	<title>商品大类排序</title>
	<link href="../skin/default/style.css" type="text/css" rel="stylesheet" />
</head>
<body>
	<h3>商品大类排序</h3>
	<asp:Literal id="str" runat="server" />
	<p><a href="AllCat.aspx">返回</a></p>
</body>
</html>
