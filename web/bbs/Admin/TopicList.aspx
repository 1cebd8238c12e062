<%@ Page Language="c#" AutoEventWireup="false" Inherits="bbs.Admin.TopicList" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>主题列表</title></head>
<body>
<form runat="server">
	版面：<asp:DropDownList id="FunctionList" runat="server" AutoPostBack="true" /> <asp:Label id="Label1" runat="server" Text="的主题" />
	<asp:DataGrid id="dgrTopicList" runat="server" AutoGenerateColumns="false">
		<Columns>
			<asp:BoundColumn DataField="TopicID" HeaderText="编号" />
			<asp:BoundColumn DataField="TopicCaption" HeaderText="主题" />
			<asp:BoundColumn DataField="LoginName" HeaderText="作者" />
			<asp:BoundColumn DataField="ClickCount" HeaderText="点击" />
			<asp:BoundColumn DataField="ReplyCount" HeaderText="回复" />
			<asp:BoundColumn DataField="CreateTime" HeaderText="发表时间" />
		</Columns>
	</asp:DataGrid>
</form>
</body>
</html>
