<%@ Page Language="c#" AutoEventWireup="false" Inherits="bbs.Admin.OperatorList" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>用户列表</title></head>
<body>
<asp:DataGrid id="dgrTopicList" runat="server" AutoGenerateColumns="false">
	<Columns>
		<asp:BoundColumn DataField="UserID" HeaderText="编号" />
		<asp:BoundColumn DataField="LoginName" HeaderText="用户名" />
		<asp:BoundColumn DataField="Email" HeaderText="Email" />
		<asp:BoundColumn DataField="CreateDate" HeaderText="注册日期" />
		<asp:BoundColumn DataField="TopicCount" HeaderText="帖数" />
		<asp:BoundColumn DataField="IsAdmin" HeaderText="管理员" />
	</Columns>
</asp:DataGrid>
</body>
</html>
