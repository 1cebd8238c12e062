<%@ Page Language="c#" AutoEventWireup="false" Inherits="bbs.Manage.MoveCat" %>
<html>
<head>
	<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
	<title>移动商品小类到其他大类</title>
	<link href="../skin/default/style.css" type="text/css" rel="stylesheet" />
</head>
<body>
	<h3>移动商品小类到其他大类</h3>
	<form runat="server"><table>
		<tr><td>名称</td><td><asp:TextBox id="forumname" runat="server" /></td></tr>
		<tr><td>原分类</td><td><asp:DropDownList id="oldcataname" runat="server" /></td></tr>
		<tr><td>新分类</td><td><asp:DropDownList id="newcataname" runat="server"><asp:ListItem Value="">请选择</asp:ListItem></asp:DropDownList></td></tr>
		<tr><td></td><td><asp:Button id="editok" runat="server" Text="确定" /></td></tr>
	</table></form>
</body>
</html>
