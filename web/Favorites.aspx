<%@ Page Language="c#" AutoEventWireup="false" Inherits="bbs.Favorites" %>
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
	<asp:Table id="Table1" runat="server" Visible="false" Width="100%" CellPadding="4" CellSpacing="1" CssClass="i_table">
		<asp:TableRow CssClass="i_titlebar"><asp:TableCell>个人收藏夹</asp:TableCell></asp:TableRow>
		<asp:TableRow CssClass="i_all_color1"><asp:TableCell><asp:Literal id="addokname" runat="server" /><ul><li><asp:Literal id="returnlink" runat="server" /></li></ul></asp:TableCell></asp:TableRow>
	</asp:Table>
	<asp:DataGrid id="favdata" runat="server" AutoGenerateColumns="false" Width="100%" CellPadding="3" CellSpacing="1" BorderWidth="0" CssClass="i_table" HeaderStyle-CssClass="i_titlebar" ItemStyle-CssClass="i_all_color1" AlternatingItemStyle-CssClass="i_all_color2" PagerStyle-Visible="false">
		<Columns>
			<asp:TemplateColumn HeaderText="主题"><ItemTemplate><a href="Topics.aspx?forum=<%# DataBinder.Eval(Container.DataItem,"forumid") %>&topic=<%# DataBinder.Eval(Container.DataItem,"id") %>"><%# Server.HtmlEncode(bic.CutString(DataBinder.Eval(Container.DataItem,"ng_title").ToString(),bts+4,bts)) %></a></ItemTemplate></asp:TemplateColumn>
			<asp:TemplateColumn HeaderText="作者"><ItemTemplate><%# GetLastPoster(DataBinder.Eval(Container.DataItem,"writer").ToString()) %><br /><%# ((DateTime)DataBinder.Eval(Container.DataItem,"writetime")).AddHours(timespan).ToString("yyyy-MM-dd HH:mm") %></ItemTemplate></asp:TemplateColumn>
			<asp:TemplateColumn HeaderText="论坛"><ItemTemplate><a href="Forums.aspx?forum=<%# DataBinder.Eval(Container.DataItem,"forumid") %>"><%# GetForumName((int)DataBinder.Eval(Container.DataItem,"forumid")) %></a></ItemTemplate></asp:TemplateColumn>
			<asp:TemplateColumn HeaderText="最后回复"><ItemTemplate><%# GetLastPoster(DataBinder.Eval(Container.DataItem,"lastposter").ToString()) %><br /><%# ((DateTime)DataBinder.Eval(Container.DataItem,"lastposttime")).AddHours(timespan).ToString("yyyy-MM-dd HH:mm") %></ItemTemplate></asp:TemplateColumn>
			<asp:TemplateColumn HeaderText="删除"><ItemTemplate><a href="Favorites.aspx?forum=<%# DataBinder.Eval(Container.DataItem,"forumid") %>&topic=<%# DataBinder.Eval(Container.DataItem,"id") %>&action=delete">删除</a></ItemTemplate></asp:TemplateColumn>
		</Columns>
	</asp:DataGrid>
	<asp:Literal id="showpage" runat="server" />
	<uc:Footer id="myfooter" runat="server" />
</body>
</html>
