<%@ Page Language="c#" AutoEventWireup="false" Inherits="bbs.Polls" %>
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
	<asp:Table id="Table1" runat="server" Width="100%" CellPadding="4" CellSpacing="1" CssClass="i_table">
		<asp:TableRow CssClass="i_titlebar"><asp:TableCell>投票成功</asp:TableCell></asp:TableRow>
		<asp:TableRow CssClass="i_all_color1"><asp:TableCell><asp:Literal id="pollokname" runat="server" />感谢您的参与，您的投票已经记录。
			<ul><li><asp:Literal id="retopiclink" runat="server" /></li></ul></asp:TableCell></asp:TableRow>
	</asp:Table>
	<uc:Footer id="myfooter" runat="server" />
</body>
</html>
