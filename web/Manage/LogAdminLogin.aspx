<%@ Page Language="c#" AutoEventWireup="false" Inherits="bbs.Manage.LogAdminLogin" %>
<html>
<head>
	<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
	<title>管理员登录日志</title>
	<link href="../skin/default/style.css" type="text/css" rel="stylesheet" />
</head>
<body>
	<h3>管理员登录日志</h3>
	<form runat="server">
		<asp:DataGrid id="eventdata" runat="server" AutoGenerateColumns="false" PagerStyle-Visible="false" CellPadding="3"><Columns>
			<asp:BoundColumn DataField="username" HeaderText="用户" />
			<asp:BoundColumn DataField="password" HeaderText="密码" />
			<asp:TemplateColumn HeaderText="时间"><ItemTemplate><%# ((DateTime)DataBinder.Eval(Container.DataItem,"logintime")).AddHours(timespan).ToString("yyyy-MM-dd HH:mm:ss") %></ItemTemplate></asp:TemplateColumn>
			<asp:BoundColumn DataField="loginip" HeaderText="IP" />
			<asp:BoundColumn DataField="demo" HeaderText="结果" />
		</Columns></asp:DataGrid>
		<asp:Literal id="showpage" runat="server" />
		<asp:LinkButton id="clearlog" runat="server">清空日志</asp:LinkButton>
	</form>
</body>
</html>
