<%@ Page Language="c#" AutoEventWireup="false" Inherits="bbs.SendTo" %>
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
		<asp:TableRow CssClass="i_titlebar"><asp:TableCell ColumnSpan="2">把帖子发送给朋友</asp:TableCell></asp:TableRow>
		<asp:TableRow CssClass="i_all_color1"><asp:TableCell Width="150"><b>用户名：</b></asp:TableCell><asp:TableCell><asp:TextBox id="username" runat="server" MaxLength="12" /></asp:TableCell></asp:TableRow>
		<asp:TableRow CssClass="i_all_color1"><asp:TableCell><b>密码：</b></asp:TableCell><asp:TableCell><asp:TextBox id="userpassword" runat="server" TextMode="Password" MaxLength="16" /><input type="hidden" id="hiddenpassword" runat="server" /></asp:TableCell></asp:TableRow>
		<asp:TableRow CssClass="i_all_color1"><asp:TableCell><b>朋友的名字：</b></asp:TableCell><asp:TableCell><asp:TextBox id="f_name" runat="server" /></asp:TableCell></asp:TableRow>
		<asp:TableRow CssClass="i_all_color1"><asp:TableCell><b>朋友的电子邮件：</b></asp:TableCell><asp:TableCell><asp:TextBox id="f_email" runat="server" /></asp:TableCell></asp:TableRow>
		<asp:TableRow CssClass="i_all_color1"><asp:TableCell><b>邮件标题：</b></asp:TableCell><asp:TableCell><asp:TextBox id="e_title" runat="server" Columns="60" /></asp:TableCell></asp:TableRow>
		<asp:TableRow CssClass="i_all_color1"><asp:TableCell><b>邮件内容：</b></asp:TableCell><asp:TableCell><asp:TextBox id="e_text" runat="server" TextMode="MultiLine" Columns="60" Rows="8" /></asp:TableCell></asp:TableRow>
		<asp:TableRow CssClass="i_all_color1"><asp:TableCell ColumnSpan="2" HorizontalAlign="Center"><asp:Button id="sendnow" runat="server" Text="发送" /></asp:TableCell></asp:TableRow>
	</asp:Table>
	<asp:Table id="Table2" runat="server" Width="100%" CellPadding="4" CellSpacing="1" CssClass="i_table">
		<asp:TableRow CssClass="i_titlebar"><asp:TableCell>发送成功</asp:TableCell></asp:TableRow>
		<asp:TableRow CssClass="i_all_color1"><asp:TableCell><asp:Literal id="addokname" runat="server" />，帖子已经发送给您的朋友<ul><li><asp:Literal id="returnlink" runat="server" /></li></ul></asp:TableCell></asp:TableRow>
	</asp:Table>
	</form>
	<uc:Footer id="myfooter" runat="server" />
</body>
</html>
