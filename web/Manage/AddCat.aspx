<%@ Page Language="c#" AutoEventWireup="false" Inherits="bbs.Manage.AddCat" %>
<html>
<head>
	<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
	<title>添加商品大类和小类</title>
	<link href="../skin/default/style.css" type="text/css" rel="stylesheet" />
	<script type="text/javascript" src="../images/jscript/ng.js"></script>
</head>
<body>
	<h3>添加商品大类和小类</h3>
	<form runat="server"><table>
		<tr><td>大类名称</td><td><asp:TextBox id="cataname" runat="server" Columns="40" /></td></tr>
		<!-- #include file="board.inc" -->
	</table></form>
</body>
</html>
