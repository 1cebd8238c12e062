<%@ Control Language="c#" AutoEventWireup="false" Inherits="bbs.Module.friendlink" %>
<asp:DataList id="DataList1" runat="server" RepeatDirection="Horizontal">
	<ItemTemplate><a href="<%# DataBinder.Eval(Container.DataItem,"Link_URL") %>" target="_blank"><%# DataBinder.Eval(Container.DataItem,"LinkDEC") %></a></ItemTemplate>
</asp:DataList>
