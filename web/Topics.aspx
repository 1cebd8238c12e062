<%@ Page Language="c#" AutoEventWireup="false" Inherits="bbs.Topics" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="Footer.ascx" %>
<html>
<head>
	<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
	<title><asp:Literal id="ietitle" runat="server" /></title>
	<asp:Literal id="metawords" runat="server" />
	<asp:Literal id="iecss" runat="server" />
</head>
<body>
	<uc:Header id="myheader" runat="server" />
	<table width="100%" border="0" cellpadding="3" cellspacing="1" class="i_table">
		<tr class="i_all_color1"><td><asp:HyperLink id="i_addtopic" runat="server" Text="发表新主题" /> <asp:HyperLink id="i_addpoll" runat="server" Text="发表新投票" /> <asp:HyperLink id="i_retopic" runat="server" Text="回复主题" /></td>
			<td align="right">阅读 <asp:Label id="readernumber" runat="server" /> 次，回复 <asp:Label id="renumber" runat="server" /> 篇 | <a href="javascript:nt('Prev')">上一主题</a> | <a href="javascript:nt('Next')">下一主题</a></td></tr>
	</table>
	<asp:Literal id="topicshow" runat="server" />
	<table width="100%" border="0" cellpadding="3" cellspacing="1" class="i_table">
		<tr class="i_all_color2"><td>管理：<asp:Literal id="managelist" runat="server" /></td></tr>
	</table>
	<form method="post" action="R.aspx" onsubmit="this.action='R.aspx'+location.search">
		<asp:Table id="quickre" runat="server" Width="100%" CellPadding="3" CellSpacing="1" CssClass="i_table">
			<asp:TableRow CssClass="i_all_color1"><asp:TableCell Width="200">快速回复 - 标题</asp:TableCell><asp:TableCell /></asp:TableRow>
			<asp:TableRow CssClass="i_all_color1"><asp:TableCell>用户</asp:TableCell><asp:TableCell /></asp:TableRow>
			<asp:TableRow CssClass="i_all_color2"><asp:TableCell VerticalAlign="Top" /><asp:TableCell><textarea id="inpost" name="inpost" rows="6" cols="80"></textarea><br /><input type="submit" value="发表回复" /></asp:TableCell></asp:TableRow>
		</asp:Table>
	</form>
	<uc:Footer id="myfooter" runat="server" />
</body>
</html>
