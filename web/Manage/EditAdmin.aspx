<%@ Page Language="c#" AutoEventWireup="false" Inherits="bbs.Manage.EditAdmin" %>
<html>
<head>
	<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
	<title>管理员和受限用户</title>
	<link href="../skin/default/style.css" type="text/css" rel="stylesheet" />
	<script type="text/javascript" src="../images/jscript/ng.js"></script>
</head>
<body>
	<h3>管理员和受限用户</h3>
	<form runat="server"><table>
		<tr><td>管理员</td><td><input id="tz" type="hidden" runat="server" /><a href="javascript:el('tz','管理员')">编辑名单</a></td></tr>
		<tr><td>总版主</td><td><input id="zbz" type="hidden" runat="server" /><a href="javascript:el('zbz','总版主')">编辑名单</a></td></tr>
		<tr><td>禁止发言用户</td><td><input id="disnew" type="hidden" runat="server" /><a href="javascript:el('disnew','禁止发言用户')">编辑名单</a></td></tr>
		<tr><td>屏蔽发言用户</td><td><input id="disall" type="hidden" runat="server" /><a href="javascript:el('disall','屏蔽发言用户')">编辑名单</a></td></tr>
		<tr><td></td><td><asp:Button id="editok" runat="server" Text="确定" /></td></tr>
	</table></form>
</body>
</html>
