<%@ Page Language="c#" AutoEventWireup="false" Inherits="bbs.Manage.DelUser" %>
<html>
<head>
	<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
	<title>删除用户</title>
	<link href="../skin/default/style.css" type="text/css" rel="stylesheet" />
</head>
<body>
	<h3>删除用户</h3>
	<form runat="server"><table>
		<tr><td></td><td><asp:CheckBox id="delpost" runat="server" Text="同时删除此用户的所有帖子" /></td></tr>
		<tr><td></td><td><asp:Button id="delnow" runat="server" Text="删除" /></td></tr>
	</table></form>
</body>
</html>
