<%@ Page Language="c#" AutoEventWireup="false" Inherits="bbs.Manage.TurnOff" %>
<html>
<head>
	<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
	<title>开放和关闭</title>
	<link href="../skin/default/style.css" type="text/css" rel="stylesheet" />
</head>
<body>
	<h3>开放和关闭</h3>
	<form runat="server"><table>
		<tr><td></td><td><asp:CheckBox id="closeforum" runat="server" Text="关闭论坛" /></td></tr>
		<tr><td>关闭的理由</td><td><asp:TextBox id="disforum" runat="server" TextMode="MultiLine" Columns="50" Rows="4" /></td></tr>
		<tr><td></td><td><asp:CheckBox id="usereg" runat="server" Text="暂停注册" /></td></tr>
		<tr><td>暂停注册的说明</td><td><asp:TextBox id="disturn" runat="server" TextMode="MultiLine" Columns="50" Rows="4" /></td></tr>
		<tr><td>注册协议</td><td><asp:TextBox id="distext" runat="server" TextMode="MultiLine" Columns="50" Rows="4" /></td></tr>
		<tr><td></td><td><asp:Button id="turn" runat="server" Text="确定" /></td></tr>
	</table></form>
</body>
</html>
