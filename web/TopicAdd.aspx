<%@ Page Language="c#" AutoEventWireup="false" Inherits="bbs.TopicAdd" %>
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
	<form id="ReTopic" runat="server" enctype="multipart/form-data">
	<asp:Table id="Table1" runat="server" Width="100%" CellPadding="4" CellSpacing="1" CssClass="i_table">
		<asp:TableRow CssClass="i_all_color1"><asp:TableCell Width="150">用户名</asp:TableCell><asp:TableCell><asp:TextBox id="username" runat="server" MaxLength="12" /> <asp:Label id="whocanadd" runat="server" /></asp:TableCell></asp:TableRow>
		<asp:TableRow CssClass="i_all_color1"><asp:TableCell>密码</asp:TableCell><asp:TableCell><asp:TextBox id="userpassword" runat="server" TextMode="Password" MaxLength="16" /><input type="hidden" id="hiddenpassword" runat="server" /></asp:TableCell></asp:TableRow>
		<asp:TableRow CssClass="i_all_color2"><asp:TableCell>标题</asp:TableCell><asp:TableCell><asp:TextBox id="inng_title" runat="server" MaxLength="80" Columns="70" /></asp:TableCell></asp:TableRow>
		<asp:TableRow CssClass="i_all_color2"><asp:TableCell>心情</asp:TableCell><asp:TableCell><asp:RadioButtonList id="mys" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow" /></asp:TableCell></asp:TableRow>
		<asp:TableRow CssClass="i_all_color1"><asp:TableCell VerticalAlign="Top">内容</asp:TableCell><asp:TableCell><asp:Literal id="gj1" runat="server"><input type="button" value="粗体" onclick="ubb('b')" /><input type="button" value="斜体" onclick="ubb('i')" /><input type="button" value="下划线" onclick="ubb('u')" /><input type="button" value="链接" onclick="ubb('url')" /><input type="button" value="图片" onclick="ubb('img')" /><input type="button" value="引用" onclick="ubb('quote')" /><input type="button" value="代码" onclick="ubb('code')" /><br /></asp:Literal>
			<asp:TextBox id="inpost" runat="server" TextMode="MultiLine" Rows="12" Columns="80" /><asp:Literal id="gj2" runat="server"><br />选中文字后点击上面的按钮加上标签</asp:Literal></asp:TableCell></asp:TableRow>
		<asp:TableRow CssClass="i_all_color2"><asp:TableCell>上传附件<br />(最大<asp:Label id="upmax" runat="server" />KB)</asp:TableCell><asp:TableCell><input type="file" id="upfile" runat="server" /> 允许的类型：<asp:DropDownList id="canupfile" runat="server" /></asp:TableCell></asp:TableRow>
		<asp:TableRow CssClass="i_all_color2"><asp:TableCell VerticalAlign="Top">投票项目<br />(每行一项，最多<asp:Label id="pollmax" runat="server" />项)</asp:TableCell><asp:TableCell><asp:TextBox id="polltext" runat="server" TextMode="MultiLine" Rows="6" Columns="60" /><br />
			<asp:CheckBox id="canselectmore" runat="server" Text="多选，最多可选" /><asp:DropDownList id="selectmoremax" runat="server" />项 <asp:CheckBox id="viewafterpoll" runat="server" Text="投票后才能查看结果" /></asp:TableCell></asp:TableRow>
		<asp:TableRow CssClass="i_all_color1"><asp:TableCell VerticalAlign="Top">选项</asp:TableCell><asp:TableCell><asp:CheckBox id="showsignature" runat="server" Text="在帖子中显示签名" /><br />
			<asp:CheckBox id="c_usehtml" runat="server" Text="使用 HTML 标签" /><br /><asp:CheckBox id="c_useng" runat="server" Text="使用 VA 标签" /><asp:Literal id="c_usengmore" runat="server" />
			<asp:CheckBox id="c_useemote" runat="server" Text="使用 EMOTE 标签" /><br /><asp:CheckBox id="c_usesmilie" runat="server" Text="使用表情图标转换" /><br />
			<asp:CheckBox id="msgtell" runat="server" Text="有回复时用短消息通知我" /><br /><asp:CheckBox id="emailtell" runat="server" Text="有回复时用邮件通知我" /></asp:TableCell></asp:TableRow>
		<asp:TableRow CssClass="i_all_color2"><asp:TableCell VerticalAlign="Top">表情<br />(每帖最多<asp:Literal id="eshowtime" runat="server" />个)</asp:TableCell><asp:TableCell><asp:Literal id="eimgs" runat="server" /></asp:TableCell></asp:TableRow>
		<asp:TableRow CssClass="i_all_color1"><asp:TableCell /><asp:TableCell><asp:RadioButtonList id="previewfirst" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow"><asp:ListItem Value="1">预览帖子</asp:ListItem><asp:ListItem Value="0" Selected="True">直接发表</asp:ListItem></asp:RadioButtonList>
			<asp:Button id="submitok" runat="server" Text="发 表" OnClientClick="pv(this.form)" /> <asp:LinkButton id="newtmodeshow" runat="server" /></asp:TableCell></asp:TableRow>
	</asp:Table>
	<asp:Table id="Table2" runat="server" Width="100%" CellPadding="4" CellSpacing="1" CssClass="i_table">
		<asp:TableRow CssClass="i_titlebar"><asp:TableCell>发表成功</asp:TableCell></asp:TableRow>
		<asp:TableRow CssClass="i_all_color1"><asp:TableCell><asp:Literal id="addokname" runat="server" />，您的帖子已经成功发表。
			<ul><li><asp:HyperLink id="newtopiclink" runat="server" Text="查看您发表的帖子" /></li><li><asp:HyperLink id="backforumlink" runat="server" Text="返回论坛" /></li><asp:Literal id="topic_info" runat="server" /></ul></asp:TableCell></asp:TableRow>
	</asp:Table>
	</form>
	<uc:Footer id="myfooter" runat="server" />
</body>
</html>
