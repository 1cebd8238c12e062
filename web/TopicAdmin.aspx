<%@ Page Language="c#" AutoEventWireup="false" Inherits="bbs.TopicAdmin" %>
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
	<asp:Table id="Table1" runat="server" Width="100%" CellPadding="4" CellSpacing="1" CssClass="i_table">
		<asp:TableRow CssClass="i_titlebar"><asp:TableCell ColumnSpan="2" /></asp:TableRow>
		<asp:TableRow CssClass="i_all_color1"><asp:TableCell Width="150">用户名</asp:TableCell><asp:TableCell><asp:TextBox id="username" runat="server" MaxLength="12" /></asp:TableCell></asp:TableRow>
		<asp:TableRow CssClass="i_all_color1"><asp:TableCell>密码</asp:TableCell><asp:TableCell><asp:TextBox id="userpassword" runat="server" TextMode="Password" MaxLength="16" /><input type="hidden" id="hiddenpassword" runat="server" /></asp:TableCell></asp:TableRow>
		<asp:TableRow CssClass="i_all_color2"><asp:TableCell>操作原因</asp:TableCell><asp:TableCell><asp:TextBox id="whymanage" runat="server" Columns="60" /></asp:TableCell></asp:TableRow>
		<asp:TableRow CssClass="i_all_color2"><asp:TableCell>作者奖惩<br />(-50 至 50)</asp:TableCell><asp:TableCell>金钱 <input name="money" value="0" size="4" /> 魅力 <input name="meili" value="0" size="4" /> 经验 <input name="jingyan" value="0" size="4" /></asp:TableCell></asp:TableRow>
		<asp:TableRow CssClass="i_all_color2"><asp:TableCell>目标论坛</asp:TableCell><asp:TableCell /></asp:TableRow>
		<asp:TableRow CssClass="i_all_color1"><asp:TableCell /><asp:TableCell><asp:Button id="mannow" runat="server" Text="确 定" /><asp:Literal id="actionlist" runat="server" /></asp:TableCell></asp:TableRow>
	</asp:Table>
	<asp:DataGrid id="topiclist" runat="server" AutoGenerateColumns="false" Width="100%" CellPadding="3" CellSpacing="1" CssClass="i_table" HeaderStyle-CssClass="i_titlebar" ItemStyle-CssClass="i_all_color2">
		<Columns>
			<asp:TemplateColumn HeaderText="论坛"><ItemTemplate><%# GetForumName((int)Eval("forumid")) %></ItemTemplate></asp:TemplateColumn>
			<asp:TemplateColumn HeaderText="主题"><ItemTemplate><%# GetTitle((int)Eval("forumid"),(int)Eval("id"),(string)Eval("ng_title")) %></ItemTemplate></asp:TemplateColumn>
			<asp:TemplateColumn HeaderText="作者"><ItemTemplate><%# Server.HtmlEncode((string)Eval("writer")) %><br /><%# ((DateTime)Eval("writetime")).AddHours(timespan) %></ItemTemplate></asp:TemplateColumn>
			<asp:TemplateColumn HeaderText="最后回复"><ItemTemplate><%# GetLastPoster((string)Eval("lastposter")) %><br /><%# ((DateTime)Eval("lastposttime")).AddHours(timespan) %></ItemTemplate></asp:TemplateColumn>
		</Columns>
	</asp:DataGrid>
	<asp:Literal id="showpage" runat="server" />
	<asp:Table id="Table2" runat="server" Width="100%" CellPadding="4" CellSpacing="1" CssClass="i_table">
		<asp:TableRow CssClass="i_titlebar"><asp:TableCell /></asp:TableRow>
		<asp:TableRow CssClass="i_all_color1"><asp:TableCell><asp:HyperLink id="backforumlink" runat="server" Text="返回论坛" /></asp:TableCell></asp:TableRow>
	</asp:Table>
	</form>
	<uc:Footer id="myfooter" runat="server" />
</body>
</html>
