<%@ Page Language="c#" AutoEventWireup="false" Inherits="bbs.Admin.FunctionList" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>版面管理</title></head>
<body>
<form runat="server">
	<asp:DataGrid id="dgrTopicList" runat="server" AutoGenerateColumns="false">
		<Columns>
			<asp:BoundColumn DataField="FunctionID" HeaderText="编号" />
			<asp:BoundColumn DataField="FunctionName" HeaderText="版面" />
			<asp:BoundColumn DataField="FunctionDesc" HeaderText="说明" />
			<asp:HyperLinkColumn Text="编辑" DataNavigateUrlField="FunctionID" DataNavigateUrlFormatString="editfunction.aspx?ID={0}" />
			<asp:ButtonColumn ButtonType="PushButton" Text="删除" CommandName="Delete" />
		</Columns>
	</asp:DataGrid>
	<asp:HyperLink id="HyperLink1" runat="server" NavigateUrl="OpenNew.aspx">添加版面</asp:HyperLink> <asp:HyperLink id="HyperLink2" runat="server" NavigateUrl="admin_wel.aspx">返回</asp:HyperLink>
</form>
</body>
</html>
