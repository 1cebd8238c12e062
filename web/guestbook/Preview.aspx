<%@ Page Language="c#" AutoEventWireup="false" Inherits="bbs.Preview" %>
<html>
<head>
	<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
	<title>留言板</title>
</head>
<body>
	<asp:HyperLink id="lnkNew" runat="server" NavigateUrl="Post.aspx" Text="新增留言" />
	<asp:DataList id="datalistMessage" runat="server" Width="100%" OnItemDataBound="Item_DataBound">
		<ItemTemplate>
			<hr /><b><%# DataBinder.Eval(Container.DataItem, "SUBJECT") %></b>
			（<%# DataBinder.Eval(Container.DataItem, "NAME") %>，<%# DataBinder.Eval(Container.DataItem, "TIME_STAMP") %>）<br />
			<asp:Label id="lblMessage" runat="server" Text='<%# DataBinder.Eval(Container.DataItem, "MESSAGE") %>' />
		</ItemTemplate>
	</asp:DataList>
</body>
</html>
