<%@ Page Language="c#" AutoEventWireup="false" Inherits="bbs.UserInfos" %>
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
		<tr class="i_titlebar"><td colspan="2">用户资料</td></tr>
		<asp:Literal id="showinfo" runat="server" />
	</table>
	<uc:Footer id="myfooter" runat="server" />
</body>
</html>
