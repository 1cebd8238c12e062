<%@ Page Language="c#" AutoEventWireup="false" Inherits="bbs.Events" %>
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
	<asp:DataGrid id="eventdata" runat="server" AutoGenerateColumns="false" Width="100%" CellPadding="3" CellSpacing="1" BorderWidth="0" CssClass="i_table" HeaderStyle-CssClass="i_titlebar" ItemStyle-CssClass="i_all_color1" AlternatingItemStyle-CssClass="i_all_color2" PagerStyle-Visible="false">
		<Columns>
			<asp:TemplateColumn HeaderText="时间"><ItemTemplate><%# ParseTime(DataBinder.Eval(Container.DataItem,"[dotime]")) %></ItemTemplate></asp:TemplateColumn>
			<asp:TemplateColumn HeaderText="操作"><ItemTemplate><%# DataBinder.Eval(Container.DataItem,"[demo]") %></ItemTemplate></asp:TemplateColumn>
			<asp:TemplateColumn HeaderText="论坛"><ItemTemplate><%# GetForumName((int)DataBinder.Eval(Container.DataItem,"[forum]")) %></ItemTemplate></asp:TemplateColumn>
			<asp:TemplateColumn HeaderText="管理者"><ItemTemplate><%# DataBinder.Eval(Container.DataItem,"[manager]") %></ItemTemplate></asp:TemplateColumn>
			<asp:TemplateColumn HeaderText="发帖人"><ItemTemplate><%# DataBinder.Eval(Container.DataItem,"[writer]") %></ItemTemplate></asp:TemplateColumn>
			<asp:TemplateColumn HeaderText="IP"><ItemTemplate><%# bic.IPSubString(DataBinder.Eval(Container.DataItem,"[ip]").ToString(),viewiplen) %></ItemTemplate></asp:TemplateColumn>
		</Columns>
	</asp:DataGrid>
	<asp:Literal id="showpage" runat="server" />
	<uc:Footer id="myfooter" runat="server" />
</body>
</html>
