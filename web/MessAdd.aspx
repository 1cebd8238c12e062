<%@ Page Language="c#" AutoEventWireup="false" Inherits="bbs.MessAdd" %>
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
		<asp:TableRow CssClass="i_titlebar"><asp:TableCell ColumnSpan="2">撰写短消息</asp:TableCell></asp:TableRow>
		<asp:TableRow CssClass="i_all_color1"><asp:TableCell Width="100">收件人：</asp:TableCell><asp:TableCell><asp:TextBox id="towho" runat="server" /> <asp:DropDownList id="friendlist" runat="server" onchange="if(this.value!=''){var t=document.getElementById('towho');t.value+=(t.value==''?'':',')+this.value}" /> 多个收件人用逗号分开，最多5个</asp:TableCell></asp:TableRow>
		<asp:TableRow CssClass="i_all_color2"><asp:TableCell>标题：</asp:TableCell><asp:TableCell><asp:TextBox id="msgtitle" runat="server" Columns="50" /></asp:TableCell></asp:TableRow>
		<asp:TableRow CssClass="i_all_color1"><asp:TableCell>内容：</asp:TableCell><asp:TableCell><asp:TextBox id="msgtext" runat="server" TextMode="MultiLine" Rows="8" Columns="60" /></asp:TableCell></asp:TableRow>
		<asp:TableRow CssClass="i_all_color2"><asp:TableCell /><asp:TableCell><asp:CheckBox id="copymsg" runat="server" Text="保存到发件箱" Checked="true" /> <asp:Button id="msgsend" runat="server" Text="发送" /></asp:TableCell></asp:TableRow>
	</asp:Table>
	<asp:Table id="Table2" runat="server" Width="100%" CellPadding="3" CellSpacing="1" CssClass="i_table">
		<asp:TableRow CssClass="i_all_color1"><asp:TableCell><asp:Label id="msg" runat="server" /><br /><a href="Messages.aspx">返回收件箱</a></asp:TableCell></asp:TableRow>
	</asp:Table>
	</form>
	<uc:Footer id="myfooter" runat="server" />
</body>
</html>
