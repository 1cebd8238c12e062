<%@ Page Language="c#" AutoEventWireup="false" Inherits="bbs.Manage.DeleteAll" %>
<html>
<head>
	<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
	<title>批量删除帖子</title>
	<link href="../skin/default/style.css" type="text/css" rel="stylesheet" />
</head>
<body>
	<h3>批量删除帖子</h3>
	<asp:Table id="Table1" runat="server"><asp:TableRow><asp:TableCell><form name="DeleteAll" method="get" action="DeleteAll.aspx">
		关键字 <input name="keywords" /> <select name="stype"><option value="topic">搜索帖子</option><option value="writer">搜索作者</option></select>
		<select name="stopic"><option value="">标题</option><option value="re">回复内容</option><option value="both">标题和内容</option></select>
		<select name="swriter"><option value="">主题作者</option><option value="re">回复作者</option><option value="both">两者</option></select>
		<select name="skind"><option value="">所有主题</option><option value="good">精华</option><option value="poll">投票</option><option value="lock">锁定</option><option value="hot">热门</option><option value="locktop">置顶</option></select>
		<select name="sdate"><option value="all">所有时间</option><option value="1">1天内</option><option value="7">7天内</option><option value="30">30天内</option><option value="365">一年内</option></select>
		<asp:Literal id="forumslist" runat="server" /> <input type="submit" value="搜索" /></form></asp:TableCell></asp:TableRow></asp:Table>
	<form runat="server">
		<asp:DataGrid id="topiclist" runat="server" AutoGenerateColumns="false" PagerStyle-Visible="false" CellPadding="3"><Columns>
			<asp:BoundColumn DataField="id" HeaderText="编号" />
			<asp:TemplateColumn HeaderText="论坛"><ItemTemplate><%# GetForumName((int)DataBinder.Eval(Container.DataItem,"forumid")) %></ItemTemplate></asp:TemplateColumn>
			<asp:TemplateColumn HeaderText="主题"><ItemTemplate><%# GetTitle((int)DataBinder.Eval(Container.DataItem,"forumid"),(int)DataBinder.Eval(Container.DataItem,"id"),(string)DataBinder.Eval(Container.DataItem,"ng_title")) %></ItemTemplate></asp:TemplateColumn>
			<asp:BoundColumn DataField="writer" HeaderText="作者" />
			<asp:TemplateColumn HeaderText="删除"><ItemTemplate><asp:CheckBox id="chkRow" runat="server" /></ItemTemplate></asp:TemplateColumn>
			<asp:TemplateColumn HeaderText="最后回复"><ItemTemplate><%# ((DateTime)DataBinder.Eval(Container.DataItem,"lastposttime")).AddHours(timespan).ToString("yyyy-MM-dd HH:mm")+" "+GetLastPoster((string)DataBinder.Eval(Container.DataItem,"lastposter")) %></ItemTemplate></asp:TemplateColumn>
		</Columns></asp:DataGrid>
		<asp:LinkButton id="DelButton" runat="server">删除选中的主题</asp:LinkButton>
	</form>
	<asp:Literal id="showpage" runat="server" />
</body>
</html>
