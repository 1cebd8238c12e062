<%@ Control Language="c#" AutoEventWireup="false" Inherits="bbs.Header" %>
<script language="javascript" type="text/javascript" src="../images/jscript/ng.js"></script>
<table width="100%" border="0" cellpadding="2" cellspacing="0" class="i_header">
	<tr>
		<td><asp:HyperLink id="logo" runat="server" NavigateUrl="Board.aspx" /></td>
		<td align="right"><asp:Literal id="ad" runat="server" /></td>
	</tr>
	<tr class="i_topbar">
		<td colspan="2">
			<asp:Label id="topbar_unlogin" runat="server">您还没有登录：<a id="loginlink1" runat="server" href="Login.aspx">登录</a> | <a id="reglink" runat="server" href="Reg.aspx">注册</a></asp:Label>
			<asp:Label id="topbar_logined" runat="server" Visible="false">欢迎您，<asp:Label id="topbar_username" runat="server" CssClass="i_seccolor" />！
				<asp:Literal id="mytopic" runat="server" /><a href="NewTopics.aspx">查看新帖</a> | <a href="Infos.aspx">修改资料</a> | <a href="javascript:w('Messages.aspx','ngmsg','height=320,width=420')">短消息</a> | <a href="Friends.aspx">好友</a> | <a id="favlink" runat="server" href="Favorites.aspx">收藏</a> | <a id="logoutlink" runat="server" href="Logout.aspx">退出</a></asp:Label>
			<asp:Label id="topbar_man" runat="server" Visible="false"> | <a id="manlink" runat="server">管理</a></asp:Label>
			| <a id="searchlink1" runat="server" href="Search.aspx">搜索</a>
			<asp:HyperLink id="newmail" runat="server" Visible="false" NavigateUrl="javascript:w('Messages.aspx','ngmsg','height=320,width=420')" />
			<asp:Label id="Label1" runat="server" />
		</td>
	</tr>
	<tr class="i_navbar">
		<td><asp:Literal id="infoshow" runat="server" /><asp:Literal id="moreinfoshow" runat="server" />
			<asp:Label id="text1" runat="server" Visible="false" /> <asp:Label id="text2" runat="server" Visible="false" /></td>
		<td align="right"><asp:HyperLink id="helplink" runat="server" Visible="false">帮助</asp:HyperLink>
			<a id="loginlink2" runat="server" href="Login.aspx">登录</a> | <a id="searchlink2" runat="server" href="Search.aspx">高级搜索</a></td>
	</tr>
	<tr><td colspan="2" class="i_statbar"><asp:Literal id="statdata" runat="server" /></td></tr>
</table>
