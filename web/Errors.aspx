<%@ Page Language="c#" AutoEventWireup="false" Inherits="bbs.Errors" %>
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
		<tr class="i_titlebar"><td><asp:Label id="v1" runat="server" /></td></tr>
		<tr class="i_all_color1"><td>
			<b>操作：</b><asp:Literal id="v3" runat="server" />
			<asp:Panel id="moreerr" runat="server"><b><asp:Literal id="v2" runat="server" />失败的原因：</b><br /><asp:Label id="errinfo" runat="server" /></asp:Panel>
			<p><a href="javascript:history.back()">返回上一页</a> | <a href="Board.aspx">返回论坛首页</a></p>
		</td></tr>
	</table>
	<uc:Footer id="myfooter" runat="server" />
</body>
</html>
