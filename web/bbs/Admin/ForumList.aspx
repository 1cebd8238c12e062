<%@ Page Language="c#" AutoEventWireup="false" Inherits="bbs.Admin.ForumList" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>帖子管理</title></head>
<body>
<form runat="server">
	版面：<asp:DropDownList id="fnlist" runat="server" AutoPostBack="true" />
	<asp:DataGrid id="dgrTopicList" runat="server" AutoGenerateColumns="false">
		<Columns>
			<asp:BoundColumn DataField="TopicID" HeaderText="编号" ReadOnly="true" />
			<asp:BoundColumn DataField="TopicCaption" HeaderText="主题" ReadOnly="true" />
			<asp:BoundColumn DataField="LoginName" HeaderText="作者" ReadOnly="true" />
			<asp:TemplateColumn HeaderText="置顶">
				<ItemTemplate><%# DataBinder.Eval(Container.DataItem,"IsTop") %></ItemTemplate>
				<EditItemTemplate><asp:DropDownList id="IsTop" runat="server" SelectedValue='<%# DataBinder.Eval(Container.DataItem,"IsTop").ToString() %>'><asp:ListItem>True</asp:ListItem><asp:ListItem>False</asp:ListItem></asp:DropDownList></EditItemTemplate>
			</asp:TemplateColumn>
			<asp:EditCommandColumn ButtonType="PushButton" EditText="编辑" UpdateText="更新" CancelText="取消" />
			<asp:ButtonColumn ButtonType="PushButton" Text="删除" CommandName="Delete" />
		</Columns>
	</asp:DataGrid>
	<asp:HyperLink id="HyperLink1" runat="server" NavigateUrl="admin_wel.aspx">返回</asp:HyperLink>
</form>
</body>
</html>
