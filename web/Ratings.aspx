<%@ Page Language="c#" AutoEventWireup="false" Inherits="bbs.Ratings" %>
<html>
<head>
	<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
	<title><asp:Literal id="ietitle" runat="server" /></title>
	<asp:Literal id="iecss" runat="server" />
</head>
<body>
	<form runat="server">
	<asp:Table id="Table1" runat="server" Width="100%" CellPadding="4" CellSpacing="1" CssClass="i_table">
		<asp:TableRow CssClass="i_titlebar"><asp:TableCell ColumnSpan="2">威望管理：<asp:Label id="editname" runat="server" /></asp:TableCell></asp:TableRow>
		<asp:TableRow CssClass="i_all_color1"><asp:TableCell Width="80">新威望：</asp:TableCell><asp:TableCell><asp:DropDownList id="newrating" runat="server"><asp:ListItem>-5</asp:ListItem><asp:ListItem>-4</asp:ListItem><asp:ListItem>-3</asp:ListItem><asp:ListItem>-2</asp:ListItem><asp:ListItem>-1</asp:ListItem><asp:ListItem>0</asp:ListItem><asp:ListItem>1</asp:ListItem><asp:ListItem>2</asp:ListItem><asp:ListItem>3</asp:ListItem><asp:ListItem>4</asp:ListItem><asp:ListItem>5</asp:ListItem></asp:DropDownList></asp:TableCell></asp:TableRow>
		<asp:TableRow CssClass="i_all_color2"><asp:TableCell>原因：</asp:TableCell><asp:TableCell><asp:TextBox id="whydo" runat="server" Columns="40" /> <asp:Button id="send" runat="server" Text="确定" /></asp:TableCell></asp:TableRow>
	</asp:Table>
	<asp:Table id="Table2" runat="server" Width="100%" CellPadding="4" CellSpacing="1" CssClass="i_table">
		<asp:TableRow CssClass="i_all_color1"><asp:TableCell><asp:Label id="msg" runat="server" /> <a href="javascript:window.close()">关闭窗口</a></asp:TableCell></asp:TableRow>
	</asp:Table>
	</form>
</body>
</html>
