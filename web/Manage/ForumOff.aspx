<%@ Page Language="c#" AutoEventWireup="false" Inherits="bbs.Manage.ForumOff" %>
<html>
<head>
	<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
	<title>访问限制</title>
	<link href="../skin/default/style.css" type="text/css" rel="stylesheet" />
</head>
<body>
	<h3>访问限制</h3>
	<form runat="server"><table>
		<tr><td>禁止访问的 IP(每行一个，可用*)</td><td><asp:TextBox id="distext" runat="server" TextMode="MultiLine" Columns="50" Rows="4" /></td></tr>
		<tr><td>禁止访问的用户</td><td><asp:TextBox id="disid" runat="server" TextMode="MultiLine" Columns="50" Rows="4" /></td></tr>
		<tr><td>禁止注册的 IP</td><td><asp:TextBox id="regip" runat="server" TextMode="MultiLine" Columns="50" Rows="4" /></td></tr>
		<tr><td>禁止注册的用户名</td><td><asp:TextBox id="regid" runat="server" TextMode="MultiLine" Columns="50" Rows="4" /></td></tr>
		<tr><td></td><td><asp:Button id="disnow" runat="server" Text="确定" /></td></tr>
	</table></form>
</body>
</html>
