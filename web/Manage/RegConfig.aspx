<%@ Page Language="c#" AutoEventWireup="false" Inherits="bbs.Manage.RegConfig" %>
<html>
<head>
	<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
	<title>注册和用户选项</title>
	<link href="../skin/default/style.css" type="text/css" rel="stylesheet" />
</head>
<body>
	<h3>注册和用户选项</h3>
	<form runat="server"><table>
		<tr><td>注册方式</td><td><asp:DropDownList id="r_regmode" runat="server"><asp:ListItem>直接注册</asp:ListItem><asp:ListItem>注册后发送欢迎信</asp:ListItem><asp:ListItem>密码发送到注册邮箱</asp:ListItem><asp:ListItem>密码发送给管理员审核</asp:ListItem></asp:DropDownList></td></tr>
		<tr><td>填写详细资料</td><td><asp:RadioButtonList id="r_writemore" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow"><asp:ListItem>是</asp:ListItem><asp:ListItem>否</asp:ListItem></asp:RadioButtonList></td></tr>
		<tr><td>新用户注册通知管理员</td><td><asp:RadioButtonList id="r_notenewreg" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow"><asp:ListItem>是</asp:ListItem><asp:ListItem>否</asp:ListItem></asp:RadioButtonList></td></tr>
		<tr><td>允许自定义头衔</td><td><asp:RadioButtonList id="r_canmembertitle" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow"><asp:ListItem>是</asp:ListItem><asp:ListItem>否</asp:ListItem></asp:RadioButtonList></td></tr>
		<tr><td>允许江湖门派</td><td><asp:RadioButtonList id="r_canjhmp" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow"><asp:ListItem>是</asp:ListItem><asp:ListItem>否</asp:ListItem></asp:RadioButtonList></td></tr>
		<tr><td>允许上传头像</td><td><asp:RadioButtonList id="r_canup" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow"><asp:ListItem>是</asp:ListItem><asp:ListItem>否</asp:ListItem></asp:RadioButtonList> 最大 <asp:TextBox id="r_max_upicomax" runat="server" Columns="4" /> KB</td></tr>
		<tr><td>头像最大宽度</td><td><asp:TextBox id="r_max_icowidth" runat="server" Columns="4" /> 高度 <asp:TextBox id="r_max_icoheight" runat="server" Columns="4" /></td></tr>
		<tr><td>个人介绍最大字数</td><td><asp:TextBox id="r_max_mymemolength" runat="server" Columns="4" /> 行数 <asp:TextBox id="r_max_mymemorow" runat="server" Columns="4" /></td></tr>
		<tr><td>签名最大字数</td><td><asp:TextBox id="r_max_myshowtextlength" runat="server" Columns="4" /> 行数 <asp:TextBox id="r_max_myshowtextrow" runat="server" Columns="4" /></td></tr>
		<tr><td>签名允许 HTML</td><td><asp:RadioButtonList id="r_html" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow"><asp:ListItem>是</asp:ListItem><asp:ListItem>否</asp:ListItem></asp:RadioButtonList></td></tr>
		<tr><td>签名允许 NG 代码</td><td><asp:RadioButtonList id="r_ng" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow"><asp:ListItem>是</asp:ListItem><asp:ListItem>否</asp:ListItem></asp:RadioButtonList></td></tr>
		<tr><td>NG 图片</td><td><asp:RadioButtonList id="r_ng_img" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow"><asp:ListItem>是</asp:ListItem><asp:ListItem>否</asp:ListItem></asp:RadioButtonList></td></tr>
		<tr><td>NG Flash</td><td><asp:RadioButtonList id="r_ng_flash" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow"><asp:ListItem>是</asp:ListItem><asp:ListItem>否</asp:ListItem></asp:RadioButtonList></td></tr>
		<tr><td>NG 声音</td><td><asp:RadioButtonList id="r_ng_sound" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow"><asp:ListItem>是</asp:ListItem><asp:ListItem>否</asp:ListItem></asp:RadioButtonList></td></tr>
		<tr><td>NG 媒体</td><td><asp:RadioButtonList id="r_ng_media" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow"><asp:ListItem>是</asp:ListItem><asp:ListItem>否</asp:ListItem></asp:RadioButtonList></td></tr>
		<tr><td>NG 字体</td><td><asp:RadioButtonList id="r_ng_font" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow"><asp:ListItem>是</asp:ListItem><asp:ListItem>否</asp:ListItem></asp:RadioButtonList></td></tr>
		<tr><td>注册增加 金钱/经验/魅力</td><td><asp:TextBox id="regmoney" runat="server" Columns="4" /> <asp:TextBox id="regjy" runat="server" Columns="4" /> <asp:TextBox id="regml" runat="server" Columns="4" /></td></tr>
		<tr><td>发表主题增加 金钱/经验/魅力</td><td><asp:TextBox id="newtopicmoney" runat="server" Columns="4" /> <asp:TextBox id="newtopicjy" runat="server" Columns="4" /> <asp:TextBox id="newtopicml" runat="server" Columns="4" /></td></tr>
		<tr><td>回复帖子增加 金钱/经验/魅力</td><td><asp:TextBox id="retopicmoney" runat="server" Columns="4" /> <asp:TextBox id="retopicjy" runat="server" Columns="4" /> <asp:TextBox id="retopicml" runat="server" Columns="4" /></td></tr>
		<tr><td>登录增加 金钱/经验/魅力</td><td><asp:TextBox id="loginmoney" runat="server" Columns="4" /> <asp:TextBox id="loginjy" runat="server" Columns="4" /> <asp:TextBox id="loginml" runat="server" Columns="4" /></td></tr>
		<tr><td></td><td><asp:Button id="sendok" runat="server" Text="确定" /></td></tr>
	</table></form>
</body>
</html>
