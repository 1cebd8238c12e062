<%@ Page Language="c#" AutoEventWireup="false" Inherits="bbs.Manage.LinkBoard" %>
<html>
<head>
	<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
	<title>联盟论坛</title>
	<link href="../skin/default/style.css" type="text/css" rel="stylesheet" />
</head>
<body>
	<h3>联盟论坛</h3>
	<form runat="server">
		<asp:DataGrid id="MyDataGrid" runat="server" AutoGenerateColumns="false" DataKeyField="id" CellPadding="3"
			OnEditCommand="MyDataGrid_Edit" OnCancelCommand="MyDataGrid_Cancel" OnUpdateCommand="MyDataGrid_Update" OnDeleteCommand="MyDataGrid_Delete"><Columns>
			<asp:TemplateColumn HeaderText="名称"><ItemTemplate><%# DataBinder.Eval(Container.DataItem,"forumname") %></ItemTemplate><EditItemTemplate><asp:TextBox id="e_forumname" runat="server" Text='<%# DataBinder.Eval(Container.DataItem,"forumname") %>' /></EditItemTemplate></asp:TemplateColumn>
			<asp:TemplateColumn HeaderText="地址"><ItemTemplate><%# DataBinder.Eval(Container.DataItem,"forumurl") %></ItemTemplate><EditItemTemplate><asp:TextBox id="e_forumurl" runat="server" Text='<%# DataBinder.Eval(Container.DataItem,"forumurl") %>' /></EditItemTemplate></asp:TemplateColumn>
			<asp:TemplateColumn HeaderText="Logo"><ItemTemplate><%# DataBinder.Eval(Container.DataItem,"logourl") %></ItemTemplate><EditItemTemplate><asp:TextBox id="e_logourl" runat="server" Text='<%# DataBinder.Eval(Container.DataItem,"logourl") %>' /></EditItemTemplate></asp:TemplateColumn>
			<asp:TemplateColumn HeaderText="说明"><ItemTemplate><%# DataBinder.Eval(Container.DataItem,"signature") %></ItemTemplate><EditItemTemplate><asp:TextBox id="e_signature" runat="server" Text='<%# DataBinder.Eval(Container.DataItem,"signature") %>' /></EditItemTemplate></asp:TemplateColumn>
			<asp:EditCommandColumn EditText="编辑" UpdateText="保存" CancelText="取消" />
			<asp:ButtonColumn CommandName="Delete" Text="删除" />
		</Columns></asp:DataGrid>
		<p>添加：名称 <asp:TextBox id="Textbox1" runat="server" /> 地址 <asp:TextBox id="Textbox2" runat="server" /> Logo <asp:TextBox id="Textbox3" runat="server" /> 说明 <asp:TextBox id="Textbox4" runat="server" /> <asp:Button id="addnew" runat="server" Text="添加" /></p>
	</form>
</body>
</html>
