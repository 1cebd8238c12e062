<%@ Page Language="c#" AutoEventWireup="false" Inherits="bbs.Notices" %>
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
		<tr class="i_titlebar"><td>论坛公告</td></tr>
	<asp:Repeater id="radios" runat="server">
		<ItemTemplate>
		<tr class="i_all_color2"><td><b><%# Server.HtmlEncode(DataBinder.Eval(Container.DataItem,"notetitle").ToString()) %></b>
			(<a href="UserInfo.aspx?name=<%# Server.UrlEncode(DataBinder.Eval(Container.DataItem,"writer").ToString()) %>"><%# DataBinder.Eval(Container.DataItem,"writer") %></a>
			<%# ((DateTime)DataBinder.Eval(Container.DataItem,"notetime")).AddHours(timespan).ToString("yyyy-MM-dd HH:mm") %>)
			[<a href="AdminNotice.aspx?<%# forumstr %>id=<%# DataBinder.Eval(Container.DataItem,"id") %>">编辑</a>]
			[<a href="AdminNotice.aspx?<%# forumstr %>id=<%# DataBinder.Eval(Container.DataItem,"id") %>&action=delete">删除</a>]</td></tr>
		<tr class="i_all_color1"><td><%# bic.Code_Format(DataBinder.Eval(Container.DataItem,"notetext").ToString()) %></td></tr>
		</ItemTemplate>
	</asp:Repeater>
	</table>
	<uc:Footer id="myfooter" runat="server" />
</body>
</html>
