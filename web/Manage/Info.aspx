<%@ Page Language="c#" AutoEventWireup="false" Inherits="bbs.Manage.Info" %>
<html>
<head>
	<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
	<title>后台管理</title>
	<link href="../skin/default/style.css" type="text/css" rel="stylesheet" />
</head>
<body>
	<table width="100%" border="0" cellpadding="4" cellspacing="1" class="i_table">
		<tr class="i_titlebar"><td><asp:Label id="title" runat="server" /></td></tr>
		<tr class="i_all_color1"><td><asp:Label id="msg" runat="server" />
			<p><a href="javascript:history.back()">返回上一页</a> | <a href="../images/html/manage.htm">返回管理首页</a></p></td></tr>
	</table>
</body>
</html>
