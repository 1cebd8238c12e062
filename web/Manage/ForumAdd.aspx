<%@ Page Language="c#" AutoEventWireup="false" Inherits="bbs.Manage.ForumAdd" %>
<html>
<head>
	<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
	<title>添加论坛</title>
	<link href="../skin/default/style.css" type="text/css" rel="stylesheet" />
	<script type="text/javascript" src="../images/jscript/ng.js"></script>
</head>
<body>
	<h3>添加论坛</h3>
	<form runat="server"><table>
		<tr><td>所属分类</td><td><asp:DropDownList id="cataname" runat="server"><asp:ListItem Value="">请选择</asp:ListItem></asp:DropDownList></td></tr>
		<!-- #include file="board.inc" -->
	</table></form>
</body>
</html>
