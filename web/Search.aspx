<%@ Page Language="c#" AutoEventWireup="false" Inherits="bbs.Search" %>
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
	<form name="Search" action="Search.aspx" method="get">
	<asp:Table id="Table1" runat="server" Width="100%" CellPadding="4" CellSpacing="1" CssClass="i_table">
		<asp:TableRow CssClass="i_titlebar"><asp:TableCell ColumnSpan="2">帖子搜索</asp:TableCell></asp:TableRow>
		<asp:TableRow CssClass="i_all_color1"><asp:TableCell Width="150"><b>关键字：</b></asp:TableCell><asp:TableCell>
			<input type="text" name="keywords" size="30" />
			<select name="stype"><option value="topic">按主题和内容</option><option value="writer">按发帖人</option></select></asp:TableCell></asp:TableRow>
		<asp:TableRow CssClass="i_all_color2"><asp:TableCell><b>按主题和内容：</b></asp:TableCell><asp:TableCell>
			<select name="stopic"><option value="topic">只搜索主题</option><option value="re">只搜索回复</option><option value="both">主题和回复</option></select></asp:TableCell></asp:TableRow>
		<asp:TableRow CssClass="i_all_color1"><asp:TableCell><b>按发帖人：</b></asp:TableCell><asp:TableCell>
			<select name="swriter"><option value="topic">发表的主题</option><option value="re">参与回复的主题</option><option value="both">主题和回复</option></select></asp:TableCell></asp:TableRow>
		<asp:TableRow CssClass="i_all_color2"><asp:TableCell><b>范围：</b></asp:TableCell><asp:TableCell>
			<asp:Literal id="forumslist" runat="server" />
			<select name="skind"><option value="">所有主题</option><option value="good">精华主题</option><option value="poll">投票主题</option><option value="lock">锁定主题</option><option value="hot">热门主题</option><option value="locktop">固顶主题</option></select>
			<select name="sdate"><option value="all">所有时间</option><option value="1">一天内</option><option value="7">一周内</option><option value="30">一个月内</option><option value="365">一年内</option></select></asp:TableCell></asp:TableRow>
		<asp:TableRow CssClass="i_all_color1"><asp:TableCell ColumnSpan="2" HorizontalAlign="Center"><input type="submit" value="开始搜索" /></asp:TableCell></asp:TableRow>
	</asp:Table>
	</form>
	<asp:DataGrid id="topiclist" runat="server" AutoGenerateColumns="false" Width="100%" CellPadding="3" CellSpacing="1" BorderWidth="0" CssClass="i_table" HeaderStyle-CssClass="i_titlebar" ItemStyle-CssClass="i_all_color1" AlternatingItemStyle-CssClass="i_all_color2" PagerStyle-Visible="false">
		<Columns>
			<asp:TemplateColumn HeaderText="主题"><ItemTemplate><%# GetTitle((int)DataBinder.Eval(Container.DataItem,"forumid"),(int)DataBinder.Eval(Container.DataItem,"id"),DataBinder.Eval(Container.DataItem,"ng_title").ToString()) %></ItemTemplate></asp:TemplateColumn>
			<asp:TemplateColumn HeaderText="论坛"><ItemTemplate><a href="Forums.aspx?forum=<%# DataBinder.Eval(Container.DataItem,"forumid") %>"><%# GetForumName((int)DataBinder.Eval(Container.DataItem,"forumid")) %></a></ItemTemplate></asp:TemplateColumn>
			<asp:TemplateColumn HeaderText="作者"><ItemTemplate><%# GetLastPoster(DataBinder.Eval(Container.DataItem,"writer").ToString()) %><br /><%# ((DateTime)DataBinder.Eval(Container.DataItem,"writetime")).AddHours(timespan).ToString("yyyy-MM-dd HH:mm") %></ItemTemplate></asp:TemplateColumn>
			<asp:TemplateColumn HeaderText="最后回复"><ItemTemplate><%# GetLastPoster(DataBinder.Eval(Container.DataItem,"lastposter").ToString()) %><br /><%# ((DateTime)DataBinder.Eval(Container.DataItem,"lastposttime")).AddHours(timespan).ToString("yyyy-MM-dd HH:mm") %></ItemTemplate></asp:TemplateColumn>
		</Columns>
	</asp:DataGrid>
	<asp:Literal id="showpage" runat="server" />
	<uc:Footer id="myfooter" runat="server" />
</body>
</html>
