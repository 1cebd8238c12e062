<%@ Page Language="c#" AutoEventWireup="false" Inherits="bbs.Manage.OutEmail" %>
<html>
<head>
	<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
	<title>导出用户 Email</title>
	<link href="../skin/default/style.css" type="text/css" rel="stylesheet" />
	<script type="text/javascript" src="../images/jscript/ng.js"></script>
</head>
<body>
	<h3>导出用户 Email</h3>
	<form runat="server"><table>
		<tr><td>导出</td><td><asp:DropDownList id="usertype" runat="server"><asp:ListItem>请选择一个分类</asp:ListItem><asp:ListItem>自定义导出名单</asp:ListItem><asp:ListItem>所有用户</asp:ListItem><asp:ListItem>管理员</asp:ListItem><asp:ListItem>总版主</asp:ListItem><asp:ListItem>版主</asp:ListItem><asp:ListItem>认证用户</asp:ListItem><asp:ListItem>禁止发言用户</asp:ListItem><asp:ListItem>屏蔽发言用户</asp:ListItem></asp:DropDownList> <input id="r_selftext" type="hidden" runat="server" /><a href="javascript:el('r_selftext','自定义导出名单')">编辑名单</a></td></tr>
		<tr><td></td><td><asp:Button id="getnow" runat="server" Text="导出" /></td></tr>
		<tr><td></td><td><asp:Literal id="msg" runat="server" /> <asp:LinkButton id="delfile" runat="server">删除导出的文件</asp:LinkButton></td></tr>
	</table></form>
</body>
</html>
