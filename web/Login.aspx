<%@ Page Language="c#" AutoEventWireup="false" Inherits="bbs.NowLogin" %>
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
	<input type="hidden" id="hiddenpassword" runat="server" />
	<asp:Table id="Table1" runat="server" Width="100%" CellPadding="4" CellSpacing="1" CssClass="i_table">
		<asp:TableRow CssClass="i_titlebar"><asp:TableCell ColumnSpan="2">用户登录</asp:TableCell></asp:TableRow>
		<asp:TableRow CssClass="i_all_color1"><asp:TableCell Width="150">用户名：</asp:TableCell><asp:TableCell><asp:TextBox id="login_username" runat="server" MaxLength="12" /></asp:TableCell></asp:TableRow>
		<asp:TableRow CssClass="i_all_color2"><asp:TableCell>密码：</asp:TableCell><asp:TableCell><asp:TextBox id="login_password" runat="server" TextMode="Password" MaxLength="16" /> <a href="RePass.aspx">忘记密码？</a></asp:TableCell></asp:TableRow>
		<asp:TableRow CssClass="i_all_color1"><asp:TableCell>登录方式：</asp:TableCell><asp:TableCell><asp:RadioButtonList id="hiddenlogin" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow"><asp:ListItem Value="False">正常登录</asp:ListItem><asp:ListItem Value="True">隐身登录</asp:ListItem></asp:RadioButtonList></asp:TableCell></asp:TableRow>
		<asp:TableRow CssClass="i_all_color2"><asp:TableCell>保存登录信息：</asp:TableCell><asp:TableCell><asp:RadioButtonList id="cookietime" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow"><asp:ListItem Value="0">不保存</asp:ListItem><asp:ListItem Value="1">一天</asp:ListItem><asp:ListItem Value="30">一个月</asp:ListItem><asp:ListItem Value="365">一年</asp:ListItem><asp:ListItem Value="-1">永久</asp:ListItem></asp:RadioButtonList></asp:TableCell></asp:TableRow>
		<asp:TableRow CssClass="i_all_color1"><asp:TableCell /><asp:TableCell><asp:CheckBox id="writemore" runat="server" Text="更多登录选项" /></asp:TableCell></asp:TableRow>
	</asp:Table>
	<asp:Table id="Table3" runat="server" Width="100%" CellPadding="4" CellSpacing="1" CssClass="i_table">
		<asp:TableRow CssClass="i_all_color1"><asp:TableCell Width="150">离开留言：</asp:TableCell><asp:TableCell><asp:RadioButtonList id="webicq" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow"><asp:ListItem Value="0">关闭</asp:ListItem><asp:ListItem Value="1">开启</asp:ListItem></asp:RadioButtonList> <asp:TextBox id="webicqbak" runat="server" MaxLength="50" /></asp:TableCell></asp:TableRow>
		<asp:TableRow CssClass="i_all_color2"><asp:TableCell>在线列表：</asp:TableCell><asp:TableCell><asp:RadioButtonList id="onlineview" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow"><asp:ListItem Value="True">显示</asp:ListItem><asp:ListItem Value="False">隐藏</asp:ListItem></asp:RadioButtonList></asp:TableCell></asp:TableRow>
		<asp:TableRow CssClass="i_all_color1"><asp:TableCell>发帖模式：</asp:TableCell><asp:TableCell><asp:RadioButtonList id="newtmode" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow"><asp:ListItem Value="True">高级模式</asp:ListItem><asp:ListItem Value="False">简洁模式</asp:ListItem></asp:RadioButtonList></asp:TableCell></asp:TableRow>
		<asp:TableRow CssClass="i_all_color2"><asp:TableCell>显示主题：</asp:TableCell><asp:TableCell><asp:DropDownList id="seetopic" runat="server"><asp:ListItem Value="all">全部主题</asp:ListItem><asp:ListItem Value="1">一天内</asp:ListItem><asp:ListItem Value="2">两天内</asp:ListItem><asp:ListItem Value="7">一周内</asp:ListItem><asp:ListItem Value="15">半个月内</asp:ListItem><asp:ListItem Value="30">一个月内</asp:ListItem><asp:ListItem Value="90">三个月内</asp:ListItem><asp:ListItem Value="180">半年内</asp:ListItem><asp:ListItem Value="365">一年内</asp:ListItem></asp:DropDownList></asp:TableCell></asp:TableRow>
		<asp:TableRow CssClass="i_all_color1"><asp:TableCell>打开主题：</asp:TableCell><asp:TableCell><asp:RadioButtonList id="windowmode" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow"><asp:ListItem Value="True">本窗口</asp:ListItem><asp:ListItem Value="False">新窗口</asp:ListItem></asp:RadioButtonList></asp:TableCell></asp:TableRow>
		<asp:TableRow CssClass="i_all_color2"><asp:TableCell>帖子显示：</asp:TableCell><asp:TableCell><asp:CheckBox id="disableico" runat="server" Text="不显示头像" /> <asp:CheckBox id="disabletext" runat="server" Text="不显示签名" /> <asp:CheckBox id="disableimg" runat="server" Text="不显示贴图" /></asp:TableCell></asp:TableRow>
		<asp:TableRow CssClass="i_all_color1"><asp:TableCell>新短消息：</asp:TableCell><asp:TableCell><asp:RadioButtonList id="webicqmode" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow"><asp:ListItem Value="True">弹出窗口</asp:ListItem><asp:ListItem Value="False">只提示</asp:ListItem></asp:RadioButtonList></asp:TableCell></asp:TableRow>
		<asp:TableRow CssClass="i_all_color2"><asp:TableCell>自动刷新：</asp:TableCell><asp:TableCell><asp:TextBox id="reloadspan" runat="server" Columns="4" /> 分钟(空为论坛默认)</asp:TableCell></asp:TableRow>
	</asp:Table>
	<asp:Table id="Table2" runat="server" Width="100%" CellPadding="4" CssClass="i_table">
		<asp:TableRow CssClass="i_all_color1"><asp:TableCell HorizontalAlign="Center"><asp:Button id="loginnow" runat="server" Text="登录" /></asp:TableCell></asp:TableRow>
	</asp:Table>
	<asp:Table id="Table4" runat="server" Width="100%" CellPadding="4" CellSpacing="1" CssClass="i_table">
		<asp:TableRow CssClass="i_titlebar"><asp:TableCell>登录成功</asp:TableCell></asp:TableRow>
		<asp:TableRow CssClass="i_all_color1"><asp:TableCell><b><asp:Literal id="loginokname" runat="server" /></b>，欢迎您回来！<asp:HyperLink id="loginokurl" runat="server" NavigateUrl="Board.aspx">进入论坛</asp:HyperLink></asp:TableCell></asp:TableRow>
	</asp:Table>
	</form>
	<uc:Footer id="myfooter" runat="server" />
</body>
</html>
