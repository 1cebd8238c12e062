<%@ Page Language="c#" AutoEventWireup="false" Inherits="bbs.forum.ForumList" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>浏览主题</title></head>
<body>
<p><a href="../default.aspx">论坛首页</a> | <a href="Login.aspx">登录</a></p>
<form runat="server">
	<asp:Repeater id="Repeater1" runat="server"><ItemTemplate>
		<h3><%# DataBinder.Eval(Container.DataItem,"TopicCaption") %></h3>
		<p>作者：<%# DataBinder.Eval(Container.DataItem,"LoginName") %>　心情：<%# DataBinder.Eval(Container.DataItem,"TopicMiange") %>　发表时间：<%# DataBinder.Eval(Container.DataItem,"CreateTime") %>　点击：<%# DataBinder.Eval(Container.DataItem,"ClickCount") %>　回复：<%# DataBinder.Eval(Container.DataItem,"ReplyCount") %></p>
		<p><%# DataBinder.Eval(Container.DataItem,"TopicDetail") %></p>
	</ItemTemplate></asp:Repeater>
	<asp:Panel id="Panel1" runat="server">
		回复标题：<input id="txtCaption" type="text" size="50" runat="server" /><asp:RequiredFieldValidator id="RequiredFieldValidator1" runat="server" ControlToValidate="txtCaption" ErrorMessage="请输入标题" /><br />
		<textarea id="message" rows="8" cols="60" runat="server"></textarea><asp:RequiredFieldValidator id="RequiredFieldValidator2" runat="server" ControlToValidate="message" ErrorMessage="请输入内容" /><br />
		<input id="btnSubmit" type="submit" value="回复" runat="server" />
	</asp:Panel>
</form>
</body>
</html>
