<%@ Page Language="c#" AutoEventWireup="false" Inherits="bbs.Manage.Configs" %>
<html>
<head>
	<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
	<title>论坛自定义选项</title>
	<link href="../skin/default/style.css" type="text/css" rel="stylesheet" />
	<script type="text/javascript" src="../images/jscript/ng.js"></script>
</head>
<body>
	<h3>论坛自定义选项</h3>
	<form runat="server"><table>
		<!-- #include file="configs.inc" -->
		<tr><td></td><td><asp:LinkButton id="getglobalset" runat="server">读取全局设置</asp:LinkButton> <asp:Button id="sendnow" runat="server" Text="确定" /></td></tr>
	</table></form>
</body>
</html>
