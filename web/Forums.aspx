<%@ Page Language="c#" AutoEventWireup="false" Inherits="bbs.Forums" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="Footer.ascx" %>
<html>
<head>
	<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
	<title><asp:Literal id="ietitle" runat="server" /></title>
	<asp:Literal id="metawords" runat="server" />
	<asp:Literal id="iecss" runat="server" />
	<script type="text/javascript">var forumid = "<asp:Literal id="forumid" runat="server" />", viewstr = "<asp:Literal id="viewstr" runat="server" />";</script>
</head>
<body>
	<uc:Header id="myheader" runat="server" />
	<table width="100%" border="0" cellpadding="3" cellspacing="1" class="i_table">
		<tr class="i_all_color1"><td>公告：<asp:Label id="radiomsg" runat="server" /></td>
			<td align="right">版主：<select id="managerlist" runat="server" onchange="if(this.value!='')window.open('UserInfo.aspx?name='+encodeURIComponent(this.value))" /></td></tr>
		<tr class="i_all_color2"><td><asp:HyperLink id="i_addtopic" runat="server" Text="发表新主题" /> <asp:HyperLink id="i_addpoll" runat="server" Text="发表新投票" /> <asp:HyperLink id="i_addxzb" runat="server" Text="发布小字报" />
			<asp:Label id="showxzb" runat="server">小字报：</asp:Label></td>
			<td align="right"><asp:HyperLink id="m_jinghua" runat="server" Text="精华区" /> | <asp:HyperLink id="m_delete" runat="server" Text="回收站" /> | <asp:HyperLink id="m_event" runat="server" Text="论坛事件" />
				| <select id="seetopic" runat="server" onchange="see(this)"><option value="all">全部主题</option><option value="1">一天内</option><option value="2">两天内</option><option value="7">一周内</option><option value="15">半月内</option><option value="30">一月内</option><option value="90">三月内</option><option value="180">半年内</option><option value="365">一年内</option></select>
				<asp:HyperLink id="windowmode" runat="server" NavigateUrl="javascript:vm()">新窗口/本窗口</asp:HyperLink></td></tr>
	</table>
	<asp:Literal id="topiclist" runat="server" />
	<asp:Table id="showonlineview" runat="server" Width="100%" CellPadding="3" CellSpacing="1" CssClass="i_table">
		<asp:TableRow CssClass="i_titlebar"><asp:TableCell /></asp:TableRow>
		<asp:TableRow CssClass="i_all_color1"><asp:TableCell /></asp:TableRow>
	</asp:Table>
	<asp:Table id="showimgexp" runat="server" Width="100%" CellPadding="3" CssClass="i_table">
		<asp:TableRow CssClass="i_all_color1"><asp:TableCell HorizontalAlign="Center"><span class="i_topicnew"></span>有新回复 <span class="i_topicnonew"></span>没有新回复 <span class="i_topichot"></span>热门主题 <span class="i_topiclocked"></span>锁定主题 <span class="i_topiclocktop"></span>置顶主题 <span class="i_vote"></span>投票</asp:TableCell></asp:TableRow>
		<asp:TableRow CssClass="i_all_color2"><asp:TableCell HorizontalAlign="Center"><asp:HyperLink id="m_read" runat="server" Text="标记本论坛帖子为已读" /></asp:TableCell></asp:TableRow>
		<asp:TableRow CssClass="i_all_color2"><asp:TableCell HorizontalAlign="Center">登录后可以标记已读、收藏主题</asp:TableCell></asp:TableRow>
	</asp:Table>
	<input type="hidden" id="forumpage" runat="server" />
	<uc:Footer id="myfooter" runat="server" />
</body>
</html>
