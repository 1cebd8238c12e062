<%@ Page Language="c#" AutoEventWireup="false" Inherits="bbs.Admin.UserList" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>用户管理</title></head>
<body>
<form runat="server">
	<asp:DataGrid id="dgrTopicList" runat="server" AutoGenerateColumns="false" AllowPaging="true">
		<Columns>
			<asp:BoundColumn DataField="UserID" HeaderText="编号" ReadOnly="true" />
			<asp:BoundColumn DataField="LoginName" HeaderText="用户名" ReadOnly="true" />
			<asp:BoundColumn DataField="Email" HeaderText="Email" ReadOnly="true" />
			<asp:TemplateColumn HeaderText="管理员">
				<ItemTemplate><%# DataBinder.Eval(Container.DataItem,"IsAdmin") %></ItemTemplate>
				<EditItemTemplate><asp:DropDownList id="IsTop" runat="server" SelectedValue='<%# DataBinder.Eval(Container.DataItem,"IsAdmin").ToString() %>'><asp:ListItem>True</asp:ListItem><asp:ListItem>False</asp:ListItem></asp:DropDownList></EditItemTemplate>
			</asp:TemplateColumn>
			<asp:EditCommandColumn ButtonType="PushButton" EditText="编辑" UpdateText="更新" CancelText="取消" />
			<asp:ButtonColumn ButtonType="PushButton" Text="删除" CommandName="Delete" />
		</Columns>
	</asp:DataGrid>
	<asp:HyperLink id="HyperLink1" runat="server" NavigateUrl="OperatorList.aspx">用户列表</asp:HyperLink> <asp:HyperLink id="HyperLink2" runat="server" NavigateUrl="admin_wel.aspx">返回</asp:HyperLink>
</form>
</body>
</html>
