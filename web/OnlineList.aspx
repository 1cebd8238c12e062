<%@ Page Language="c#" AutoEventWireup="false" Inherits="bbs.OnlineList" %>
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
	<asp:DataGrid id="onlinedata" runat="server" AutoGenerateColumns="false" Width="100%" CellPadding="3" CellSpacing="1" BorderWidth="0" CssClass="i_table" PagerStyle-Visible="false" HeaderStyle-CssClass="i_titlebar" ItemStyle-CssClass="i_all_color1" AlternatingItemStyle-CssClass="i_all_color2">
		<Columns>
			<asp:TemplateColumn HeaderText="用户"><ItemTemplate><span class="i_online_<%# (int)DataBinder.Eval(Container.DataItem,"HeadGrade")==-1?"guest":DataBinder.Eval(Container.DataItem,"HeadGrade") %>"></span><%# CheckUserName((int)DataBinder.Eval(Container.DataItem,"HeadGrade"),(bool)DataBinder.Eval(Container.DataItem,"Hidden"),(string)DataBinder.Eval(Container.DataItem,"UserName")) %></ItemTemplate></asp:TemplateColumn>
			<asp:TemplateColumn HeaderText="位置"><ItemTemplate><%# (int)DataBinder.Eval(Container.DataItem,"Forum")==-1?DataBinder.Eval(Container.DataItem,"ForumName"):"<a href=\"Forums.aspx?forum="+DataBinder.Eval(Container.DataItem,"Forum")+"\">"+DataBinder.Eval(Container.DataItem,"ForumName")+"</a>" %></ItemTemplate></asp:TemplateColumn>
			<asp:BoundColumn HeaderText="动作" DataField="DoWhat" />
			<asp:TemplateColumn HeaderText="登录时间"><ItemTemplate><%# ((DateTime)DataBinder.Eval(Container.DataItem,"LoginedTime")).AddHours(timespan) %></ItemTemplate></asp:TemplateColumn>
			<asp:TemplateColumn HeaderText="活动时间"><ItemTemplate><%# ((DateTime)DataBinder.Eval(Container.DataItem,"UseTime")).AddHours(timespan) %></ItemTemplate></asp:TemplateColumn>
			<asp:BoundColumn HeaderText="系统" DataField="OS" />
			<asp:BoundColumn HeaderText="浏览器" DataField="Browser" />
			<asp:TemplateColumn HeaderText="IP"><ItemTemplate><%# bic.IPSubString((string)DataBinder.Eval(Container.DataItem,"IP"),viewiplen) %></ItemTemplate></asp:TemplateColumn>
			<asp:TemplateColumn HeaderText="来自"><ItemTemplate><%# viewlocation?DataBinder.Eval(Container.DataItem,"Location"):"保密" %></ItemTemplate></asp:TemplateColumn>
		</Columns>
	</asp:DataGrid>
	<asp:Literal id="showpage" runat="server" />
	<uc:Footer id="myfooter" runat="server" />
</body>
</html>
