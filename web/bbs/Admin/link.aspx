<%@ Page Language="c#" AutoEventWireup="false" Inherits="bbs.Admin.Link" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>友情链接</title></head>
<body>
<form runat="server">
	<asp:DataGrid id="dgrTopicList" runat="server" AutoGenerateColumns="false" AllowPaging="true">
		<Columns>
			<asp:BoundColumn DataField="LinkID" HeaderText="编号" />
			<asp:BoundColumn DataField="LinkDEC" HeaderText="说明" />
			<asp:BoundColumn DataField="Link_URL" HeaderText="地址" />
			<asp:HyperLinkColumn Text="编辑" DataNavigateUrlField="LinkID" DataNavigateUrlFormatString="editlink.aspx?ID={0}" />
			<asp:ButtonColumn ButtonType="PushButton" Text="删除" CommandName="Delete" />
		</Columns>
	</asp:DataGrid>
	<asp:HyperLink id="HyperLink1" runat="server" NavigateUrl="addlink.aspx">添加链接</asp:HyperLink> <asp:HyperLink id="HyperLink2" runat="server" NavigateUrl="admin_wel.aspx">返回</asp:HyperLink>
</form>
</body>
</html>
