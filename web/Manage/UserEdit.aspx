<%@ Page Language="c#" AutoEventWireup="false" Inherits="bbs.Manage.UserEdit" %>
<html>
<head>
	<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
	<title>编辑用户资料</title>
	<link href="../skin/default/style.css" type="text/css" rel="stylesheet" />
</head>
<body>
	<h3>编辑用户资料</h3>
	<form runat="server"><table>
		<tr><td>Email</td><td><asp:TextBox id="email" runat="server" Columns="40" /></td></tr>
		<tr><td>头衔</td><td><asp:TextBox id="membertitle" runat="server" /></td></tr>
		<tr><td>新密码(不改则留空)</td><td><asp:TextBox id="newpassword" runat="server" /></td></tr>
		<tr><td></td><td><asp:Button id="editok" runat="server" Text="确定" /></td></tr>
	</table></form>
</body>
</html>
