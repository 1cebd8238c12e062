<%@ Page Language="c#" AutoEventWireup="false" Inherits="bbs.Manage.Setups" %>
<html>
<head>
	<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
	<title>论坛基本设置</title>
	<link href="../skin/default/style.css" type="text/css" rel="stylesheet" />
	<script type="text/javascript" src="../images/jscript/ng.js"></script>
</head>
<body>
	<h3>论坛基本设置</h3>
	<form runat="server"><table>
		<tr><td>论坛名称</td><td><asp:TextBox id="r_forumname" runat="server" Columns="40" /></td></tr>
		<tr><td>徽标</td><td><asp:TextBox id="r_logo" runat="server" Columns="40" /></td></tr>
		<tr><td>主页</td><td><asp:TextBox id="r_homepage" runat="server" Columns="40" /></td></tr>
		<tr><td>论坛地址</td><td><asp:TextBox id="r_url" runat="server" Columns="40" /></td></tr>
		<tr><td>Session 超时(分钟)</td><td><asp:TextBox id="r_sessiontimeout" runat="server" Columns="4" /></td></tr>
		<tr><td>时区</td><td><asp:TextBox id="r_timezone" runat="server" /> 时差(小时) <asp:DropDownList id="r_timespan" runat="server"><asp:ListItem>-12</asp:ListItem><asp:ListItem>-11</asp:ListItem><asp:ListItem>-10</asp:ListItem><asp:ListItem>-9</asp:ListItem><asp:ListItem>-8</asp:ListItem><asp:ListItem>-7</asp:ListItem><asp:ListItem>-6</asp:ListItem><asp:ListItem>-5</asp:ListItem><asp:ListItem>-4</asp:ListItem><asp:ListItem>-3</asp:ListItem><asp:ListItem>-2</asp:ListItem><asp:ListItem>-1</asp:ListItem><asp:ListItem>0</asp:ListItem><asp:ListItem>1</asp:ListItem><asp:ListItem>2</asp:ListItem><asp:ListItem>3</asp:ListItem><asp:ListItem>4</asp:ListItem><asp:ListItem>5</asp:ListItem><asp:ListItem>6</asp:ListItem><asp:ListItem>7</asp:ListItem><asp:ListItem>8</asp:ListItem><asp:ListItem>9</asp:ListItem><asp:ListItem>10</asp:ListItem><asp:ListItem>11</asp:ListItem><asp:ListItem>12</asp:ListItem></asp:DropDownList></td></tr>
		<tr><td>默认皮肤</td><td><asp:DropDownList id="r_defaultskin" runat="server" /></td></tr>
		<tr><td>Emote 图片高度</td><td><asp:TextBox id="r_emoteheight" runat="server" Columns="4" /> 宽度 <asp:TextBox id="r_emotewidth" runat="server" Columns="4" /></td></tr>
		<tr><td>显示联盟论坛</td><td><asp:RadioButtonList id="r_openlmboard" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow"><asp:ListItem>是</asp:ListItem><asp:ListItem>否</asp:ListItem></asp:RadioButtonList></td></tr>
		<tr><td>显示我的信息</td><td><asp:RadioButtonList id="r_openmyinfo" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow"><asp:ListItem>是</asp:ListItem><asp:ListItem>否</asp:ListItem></asp:RadioButtonList></td></tr>
		<tr><td>显示在线用户</td><td><asp:RadioButtonList id="r_openonlineview" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow"><asp:ListItem>是</asp:ListItem><asp:ListItem>否</asp:ListItem></asp:RadioButtonList></td></tr>
		<tr><td>在线列表显示访客</td><td><asp:RadioButtonList id="r_showguest" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow"><asp:ListItem>是</asp:ListItem><asp:ListItem>否</asp:ListItem></asp:RadioButtonList></td></tr>
		<tr><td>日志详细记录</td><td><asp:RadioButtonList id="r_logwritemore" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow"><asp:ListItem>是</asp:ListItem><asp:ListItem>否</asp:ListItem></asp:RadioButtonList></td></tr>
		<tr><td>默认高级发帖模式</td><td><asp:RadioButtonList id="r_newtmodehigh" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow"><asp:ListItem>是</asp:ListItem><asp:ListItem>否</asp:ListItem></asp:RadioButtonList></td></tr>
		<tr><td>短消息新窗口</td><td><asp:RadioButtonList id="r_msgnewwindow" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow"><asp:ListItem>是</asp:ListItem><asp:ListItem>否</asp:ListItem></asp:RadioButtonList></td></tr>
		<tr><td>禁用头像</td><td><asp:RadioButtonList id="r_disableico" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow"><asp:ListItem>是</asp:ListItem><asp:ListItem>否</asp:ListItem></asp:RadioButtonList></td></tr>
		<tr><td>禁用签名</td><td><asp:RadioButtonList id="r_disabletext" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow"><asp:ListItem>是</asp:ListItem><asp:ListItem>否</asp:ListItem></asp:RadioButtonList></td></tr>
		<tr><td>短消息允许 HTML</td><td><asp:RadioButtonList id="r_msg_can_html" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow"><asp:ListItem>是</asp:ListItem><asp:ListItem>否</asp:ListItem></asp:RadioButtonList></td></tr>
		<tr><td>短消息允许 NG 代码</td><td><asp:RadioButtonList id="r_msg_can_ng" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow"><asp:ListItem>是</asp:ListItem><asp:ListItem>否</asp:ListItem></asp:RadioButtonList></td></tr>
		<tr><td>发送邮件</td><td><asp:RadioButtonList id="r_opensendmail" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow"><asp:ListItem>是</asp:ListItem><asp:ListItem>否</asp:ListItem></asp:RadioButtonList></td></tr>
		<tr><td>邮件服务器</td><td><asp:TextBox id="r_mailServer" runat="server" /></td></tr>
		<tr><td>发件人</td><td><asp:TextBox id="r_mailFrom" runat="server" /></td></tr>
		<tr><td>回复地址</td><td><asp:TextBox id="r_mailReplyTo" runat="server" /></td></tr>
		<tr><td>页首广告</td><td><asp:TextBox id="adheader" runat="server" TextMode="MultiLine" Columns="50" Rows="4" /></td></tr>
		<tr><td>页尾广告</td><td><asp:TextBox id="adfooter" runat="server" TextMode="MultiLine" Columns="50" Rows="4" /></td></tr>
		<tr><td>浮动广告</td><td><asp:TextBox id="adfly" runat="server" TextMode="MultiLine" Columns="50" Rows="4" /></td></tr>
		<!-- #include file="configs.inc" -->
		<tr><td></td><td><asp:Button id="Button1" runat="server" Text="确定" /></td></tr>
	</table></form>
</body>
</html>
