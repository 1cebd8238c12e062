<%@ Page Language="c#" AutoEventWireup="false" Inherits="bbs.Manage.LogAdminDo" %>
<html>
<head>
	<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
	<title>后台管理日志</title>
	<link href="../skin/default/style.css" type="text/css" rel="stylesheet" />
</head>
<body>
	<h3>后台管理日志</h3>
	<form runat="server">
		<asp:DataGrid id="eventdata" runat="server" AutoGenerateColumns="false" PagerStyle-Visible="false" CellPadding="3"><Columns>
			<asp:BoundColumn DataField="username" HeaderText="用户" />
			<asp:BoundColumn DataField="demo" HeaderText="操作" />
			<asp:TemplateColumn HeaderText="时间"><ItemTemplate><%# ((DateTime)DataBinder.Eval(Container.DataItem,"dotime")).AddHours(timespan).ToString("yyyy-MM-dd HH:mm:ss") %></ItemTemplate></asp:TemplateColumn>
			<asp:BoundColumn DataField="ip" HeaderText="IP" />
		</Columns></asp:DataGrid>
		<asp:Literal id="showpage" runat="server" />
		<asp:LinkButton id="clearlog" runat="server">清空日志</asp:LinkButton>
	</form>
</body>
</html>
