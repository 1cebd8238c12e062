<%@ Page Language="c#" AutoEventWireup="false" Inherits="bbs.Manage.EditBoard" %>
<html>
<head>
	<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
	<title>编辑分类名称</title>
	<link href="../skin/default/style.css" type="text/css" rel="stylesheet" />
</head>
<body>
	<h3>编辑分类名称</h3>
	<form runat="server"><table>
		<tr><td>编号</td><td><asp:TextBox id="cataid" runat="server" /></td></tr>
		<tr><td>新名称</td><td><asp:TextBox id="cataname" runat="server" Columns="40" /></td></tr>
		<tr><td></td><td><asp:Button id="editok" runat="server" Text="确定" /></td></tr>
	</table></form>
</body>
</html>
