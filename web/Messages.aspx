<%@ Page Language="c#" AutoEventWireup="false" Inherits="bbs.Messages" %>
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
	<asp:Table id="Table1" runat="server" Width="100%" CellPadding="3" CellSpacing="1" CssClass="i_table">
		<asp:TableRow CssClass="i_titlebar"><asp:TableCell ColumnSpan="4">短消息收件箱</asp:TableCell></asp:TableRow>
		<asp:TableRow CssClass="i_all_color2"><asp:TableCell ColumnSpan="4"><a href="Messages.aspx?action=inbox">收件箱</a> | <a href="Messages.aspx?action=outbox">发件箱</a> | <a href="MessAdd.aspx">撰写短消息</a> | <asp:LinkButton id="doall2" runat="server">导出全部</asp:LinkButton> | <asp:LinkButton id="doall3" runat="server">全部标为已读</asp:LinkButton> | <asp:LinkButton id="doall1" runat="server">删除全部</asp:LinkButton></asp:TableCell></asp:TableRow>
		<asp:TableRow CssClass="i_all_color2" HorizontalAlign="Center"><asp:TableCell Width="100">发件人</asp:TableCell><asp:TableCell>标题</asp:TableCell><asp:TableCell Width="40">已读</asp:TableCell><asp:TableCell Width="40">选择</asp:TableCell></asp:TableRow>
		<asp:TableRow CssClass="i_all_color2"><asp:TableCell ColumnSpan="4" HorizontalAlign="Center"><asp:Literal id="showpagestr" runat="server" /><br /><asp:Button id="delmsg" runat="server" Text="删除选中的短消息" /> <asp:LinkButton id="clearall" runat="server">清空</asp:LinkButton></asp:TableCell></asp:TableRow>
	</asp:Table>
	<asp:Table id="Table2" runat="server" Width="100%" CellPadding="3" CellSpacing="1" CssClass="i_table">
		<asp:TableRow CssClass="i_all_color1"><asp:TableCell><asp:Label id="msg" runat="server" /> <a href="Messages.aspx">返回收件箱</a> | <a href="Messages.aspx?action=outbox">发件箱</a></asp:TableCell></asp:TableRow>
	</asp:Table>
	<asp:Table id="Table3" runat="server" Width="100%" CellPadding="3" CellSpacing="1" CssClass="i_table">
		<asp:TableRow CssClass="i_all_color1"><asp:TableCell><asp:TextBox id="outputmsg" runat="server" TextMode="MultiLine" Rows="15" Width="100%" /></asp:TableCell></asp:TableRow>
	</asp:Table>
	</form>
	<uc:Footer id="myfooter" runat="server" />
</body>
</html>
