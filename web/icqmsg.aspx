<%@ Page Language="c#" AutoEventWireup="false" Inherits="bbs.Msgs" %>
<html>
<head>
	<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
	<title><asp:Literal id="ietitle" runat="server" /></title>
	<asp:Literal id="iecss" runat="server" />
</head>
<body>
	<form runat="server">
	<input type="hidden" id="hiddenpassword" runat="server" />
	<asp:Table id="Table1" runat="server" Width="100%" CellPadding="4" CellSpacing="1" CssClass="i_table">
		<asp:TableRow CssClass="i_titlebar"><asp:TableCell ColumnSpan="2"><asp:Literal id="tabletitle" runat="server" />：发送ICQ消息给 <asp:Label id="icqno" runat="server" /></asp:TableCell></asp:TableRow>
		<asp:TableRow CssClass="i_all_color1"><asp:TableCell Width="80">用户名：</asp:TableCell><asp:TableCell><asp:TextBox id="icq_username" runat="server" /></asp:TableCell></asp:TableRow>
		<asp:TableRow CssClass="i_all_color2"><asp:TableCell>密码：</asp:TableCell><asp:TableCell><asp:TextBox id="icq_password" runat="server" TextMode="Password" /></asp:TableCell></asp:TableRow>
		<asp:TableRow CssClass="i_all_color1"><asp:TableCell>消息：</asp:TableCell><asp:TableCell><asp:TextBox id="icq_msg" runat="server" TextMode="MultiLine" Rows="5" Columns="40" /> <asp:Button id="sendicqmsg" runat="server" Text="发送" /></asp:TableCell></asp:TableRow>
	</asp:Table>
	<asp:Table id="Table2" runat="server" Width="100%" CellPadding="4" CellSpacing="1" CssClass="i_table">
		<asp:TableRow CssClass="i_all_color1"><asp:TableCell><asp:Label id="msg" runat="server" /> <a href="javascript:window.close()">关闭窗口</a></asp:TableCell></asp:TableRow>
	</asp:Table>
	</form>
</body>
</html>
