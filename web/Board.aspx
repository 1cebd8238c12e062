<%@ Page Language="c#" AutoEventWireup="false" Inherits="bbs.Board" %>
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
	<table width="100%" border="0" cellpadding="3" cellspacing="0" class="i_table">
		<tr><td><asp:Image id="IsLogin" runat="server" Visible="false" />公告：<asp:Label id="radiomsg" runat="server" /></td>
			<td align="right"><asp:Label id="datetime_now" runat="server" /> <a href="Board.aspx?action=readall">标记已读</a></td></tr>
	</table>
	<asp:Table id="showforums" runat="server" Width="100%" CellPadding="3" CellSpacing="1" CssClass="i_table">
		<asp:TableRow CssClass="i_titlebar">
			<asp:TableCell Width="40">状态</asp:TableCell>
			<asp:TableCell>论坛</asp:TableCell>
			<asp:TableCell Width="80">版主</asp:TableCell>
			<asp:TableCell Width="50">主题</asp:TableCell>
			<asp:TableCell Width="50">帖子</asp:TableCell>
			<asp:TableCell Width="190">最后发表</asp:TableCell>
			<asp:TableCell Width="40">收藏</asp:TableCell>
		</asp:TableRow>
	</asp:Table>
	<asp:Table id="showlmboard" runat="server" Width="100%" CellPadding="3" CellSpacing="1" CssClass="i_table">
		<asp:TableRow CssClass="i_titlebar"><asp:TableCell ColumnSpan="2">联盟论坛 [<asp:HyperLink id="c_lmboard" runat="server" />]</asp:TableCell></asp:TableRow>
		<asp:TableRow CssClass="i_all_color2"><asp:TableCell Width="40" /><asp:TableCell>友情链接的论坛：</asp:TableCell></asp:TableRow>
		<asp:TableRow CssClass="i_all_color1"><asp:TableCell /><asp:TableCell /></asp:TableRow>
	</asp:Table>
	<asp:Table id="showmyinfo" runat="server" Width="100%" CellPadding="3" CellSpacing="1" CssClass="i_table">
		<asp:TableRow CssClass="i_titlebar"><asp:TableCell ColumnSpan="2">个人状态 [<asp:HyperLink id="c_myinfo" runat="server" />]</asp:TableCell></asp:TableRow>
		<asp:TableRow CssClass="i_all_color1"><asp:TableCell Width="40" HorizontalAlign="Center" /><asp:TableCell /></asp:TableRow>
	</asp:Table>
	<asp:Table id="showonlineview" runat="server" Width="100%" CellPadding="3" CellSpacing="1" CssClass="i_table">
		<asp:TableRow CssClass="i_titlebar"><asp:TableCell ColumnSpan="2">在线用户 [<asp:HyperLink id="c_onlineview" runat="server" />]<asp:Literal id="foronlinestr" runat="server" /></asp:TableCell></asp:TableRow>
		<asp:TableRow CssClass="i_all_color1"><asp:TableCell Width="40" HorizontalAlign="Center"><span class="i_online"></span></asp:TableCell><asp:TableCell /></asp:TableRow>
	</asp:Table>
	<asp:Table id="showimgexp" runat="server" Width="100%" CellPadding="3" CssClass="i_table">
		<asp:TableRow><asp:TableCell HorizontalAlign="Center">
			<span class="i_forumtype_b1"></span>有新帖子 <span class="i_forumtype_b2"></span>没有新帖子 <span class="i_forumtype_b3"></span>限制发言或访问(有新帖子) <span class="i_forumtype_b4"></span>限制发言或访问 <span class="i_forumtype_b5"></span>认证论坛
		</asp:TableCell></asp:TableRow>
	</asp:Table>
	<asp:Label id="Boardad" runat="server" CssClass="i_flyad" />
	<asp:Literal id="adjs" runat="server" Text="<script language='javascript' type='text/javascript'>flyad('Boardad');</script>" />
	<uc:Footer id="myfooter" runat="server" />
</body>
</html>
