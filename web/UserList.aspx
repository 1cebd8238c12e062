<%@ Page Language="c#" AutoEventWireup="false" Inherits="bbs.UserList" %>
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
	<form runat="server">
	<table width="100%" border="0" cellpadding="3" class="i_table"><tr class="i_all_color1"><td>用户列表：
		<asp:DropDownList id="sortby" runat="server" onchange="location.href='UserList.aspx?action='+this.value"><asp:ListItem Value="0">发帖排行前20名</asp:ListItem><asp:ListItem Value="1">最新注册前20名</asp:ListItem><asp:ListItem Value="2">按注册时间排列</asp:ListItem><asp:ListItem Value="3">按发帖数排列</asp:ListItem><asp:ListItem Value="4">按用户名排列</asp:ListItem><asp:ListItem Value="5">管理团队</asp:ListItem></asp:DropDownList>
	</td></tr></table>
	</form>
	<asp:DataGrid id="showlist" runat="server" AutoGenerateColumns="false" Width="100%" CellPadding="3" CellSpacing="1" BorderWidth="0" CssClass="i_table" HeaderStyle-CssClass="i_titlebar" ItemStyle-CssClass="i_all_color1" AlternatingItemStyle-CssClass="i_all_color2">
		<Columns>
			<asp:TemplateColumn HeaderText="用户名"><ItemTemplate><a href="UserInfo.aspx?name=<%# Server.UrlEncode((string)DataBinder.Eval(Container.DataItem,"username")) %>" target="_blank"><%# DataBinder.Eval(Container.DataItem,"username") %></a></ItemTemplate></asp:TemplateColumn>
			<asp:BoundColumn HeaderText="性别" DataField="sex" />
			<asp:TemplateColumn HeaderText="邮件"><ItemTemplate><%# ReturnEmail((int)DataBinder.Eval(Container.DataItem,"showemail"),(string)DataBinder.Eval(Container.DataItem,"email")) %></ItemTemplate></asp:TemplateColumn>
			<asp:TemplateColumn HeaderText="主页"><ItemTemplate><%# ReturnLink((string)DataBinder.Eval(Container.DataItem,"homepage"),"<a class=\"i_homepage\" target=\"_blank\" href=\"","\"></a>") %></ItemTemplate></asp:TemplateColumn>
			<asp:TemplateColumn HeaderText="QQ"><ItemTemplate><%# ReturnLink((string)DataBinder.Eval(Container.DataItem,"oicqnumber"),"<a class=\"i_oicq\" target=\"_blank\" href=\"http://search.tencent.com/cgi-bin/friend/user_show_info?ln=","\"></a>") %></ItemTemplate></asp:TemplateColumn>
			<asp:BoundColumn HeaderText="发帖" DataField="postnum" />
			<asp:TemplateColumn HeaderText="注册时间"><ItemTemplate><%# ((DateTime)DataBinder.Eval(Container.DataItem,"joineddate")).AddHours(timespan) %></ItemTemplate></asp:TemplateColumn>
			<asp:TemplateColumn HeaderText="最后登录"><ItemTemplate><%# ((DateTime)DataBinder.Eval(Container.DataItem,"lastgone")).AddHours(timespan) %></ItemTemplate></asp:TemplateColumn>
		</Columns>
	</asp:DataGrid>
	<asp:Literal id="showpage" runat="server" />
	<uc:Footer id="myfooter" runat="server" />
</body>
</html>
