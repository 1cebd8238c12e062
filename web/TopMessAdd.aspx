<%@ Page Language="c#" AutoEventWireup="false" Inherits="bbs.TopMessAdd" %>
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
		<asp:TableRow CssClass="i_titlebar"><asp:TableCell ColumnSpan="2">发布论坛短公告（48小时后自动删除）</asp:TableCell></asp:TableRow>
		<asp:TableRow CssClass="i_all_color1"><asp:TableCell Width="150"><b>用户名：</b></asp:TableCell><asp:TableCell><asp:TextBox id="username" runat="server" MaxLength="12" /></asp:TableCell></asp:TableRow>
		<asp:TableRow CssClass="i_all_color1"><asp:TableCell><b>密码：</b></asp:TableCell><asp:TableCell><asp:TextBox id="userpassword" runat="server" TextMode="Password" MaxLength="16" /><input type="hidden" id="hiddenpassword" runat="server" /></asp:TableCell></asp:TableRow>
		<asp:TableRow CssClass="i_all_color1"><asp:TableCell><b>标题：</b></asp:TableCell><asp:TableCell><asp:TextBox id="inng_title" runat="server" Columns="60" MaxLength="80" /></asp:TableCell></asp:TableRow>
		<asp:TableRow CssClass="i_all_color1"><asp:TableCell><b>内容：</b></asp:TableCell><asp:TableCell><asp:TextBox id="inpost" runat="server" TextMode="MultiLine" Columns="60" Rows="6" /></asp:TableCell></asp:TableRow>
		<asp:TableRow CssClass="i_all_color1"><asp:TableCell ColumnSpan="2" HorizontalAlign="Center"><asp:Button id="addnow" runat="server" Text="发布" /></asp:TableCell></asp:TableRow>
	</asp:Table>
	<asp:Table id="Table2" runat="server" Width="100%" CellPadding="4" CellSpacing="1" CssClass="i_table">
		<asp:TableRow CssClass="i_titlebar"><asp:TableCell>发布成功</asp:TableCell></asp:TableRow>
		<asp:TableRow CssClass="i_all_color1"><asp:TableCell><asp:Literal id="addokname" runat="server" />，您的短公告已经发布。<asp:HyperLink id="backforumlink" runat="server">返回来访论坛</asp:HyperLink></asp:TableCell></asp:TableRow>
	</asp:Table>
	</form>
	<uc:Footer id="myfooter" runat="server" />
</body>
</html>
