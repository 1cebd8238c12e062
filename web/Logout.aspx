<%@ Page Language="c#" AutoEventWireup="false" Inherits="bbs.Logout" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="Footer.ascx" %>
<html>
<head>
	<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
	<title><asp:Literal id="ietitle" runat="server" /></title>
	<asp:Literal id="iecss" runat="server" />
</head>
<body>
	<uc:Header id="myheader" runat="server" />
	<table width="100%" border="0" cellpadding="4" cellspacing="1" class="i_table">
		<tr class="i_titlebar"><td>退出论坛</td></tr>
		<tr class="i_all_color1"><td>您已经退出论坛，欢迎再来。<asp:HyperLink id="backforumlink" runat="server">返回论坛</asp:HyperLink></td></tr>
	</table>
	<uc:Footer id="myfooter" runat="server" />
</body>
</html>
