<%@ Page Language="c#" AutoEventWireup="false" Inherits="bbs.forum.TopList" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>主题列表</title></head>
<body>
<p><a href="../default.aspx">论坛首页</a> | <asp:HyperLink id="HyperLink1" runat="server">发表新帖</asp:HyperLink></p>
<form runat="server">
	<asp:DataGrid id="dgrTopicList" runat="server" AutoGenerateColumns="false" AllowPaging="true" Width="100%">
		<Columns>
			<asp:TemplateColumn HeaderText="主题"><ItemTemplate><a href="ForumList.aspx?id=<%# DataBinder.Eval(Container.DataItem,"FunctionID") %>&TopicID=<%# DataBinder.Eval(Container.DataItem,"TopicID") %>"><%# DataBinder.Eval(Container.DataItem,"TopicCaption") %></a></ItemTemplate></asp:TemplateColumn>
			<asp:BoundColumn DataField="LoginName" HeaderText="作者" />
			<asp:BoundColumn DataField="ClickCount" HeaderText="点击" />
			<asp:BoundColumn DataField="ReplyCount" HeaderText="回复" />
			<asp:BoundColumn DataField="CreateTime" HeaderText="发表时间" />
		</Columns>
	</asp:DataGrid>
</form>
</body>
</html>
