<%@ Control Language="c#" AutoEventWireup="false" Inherits="bbs.WebUserControl1" %>
<table border="1" cellpadding="3" cellspacing="0" width="100%">
	<tr><th>版面</th><th>说明</th><th>回复</th><th>最后发表</th></tr>
	<asp:Repeater id="myrep" runat="server"><ItemTemplate>
	<tr><td><a href="forum/TopList.aspx?id=<%# DataBinder.Eval(Container.DataItem,"FunctionID") %>"><%# DataBinder.Eval(Container.DataItem,"FunctionName") %></a></td>
		<td><%# DataBinder.Eval(Container.DataItem,"FunctionDesc") %></td>
		<td><%# DataBinder.Eval(Container.DataItem,"ReplyForumCount") %></td>
		<td><%# DataBinder.Eval(Container.DataItem,"LastReTopic") %> <%# DataBinder.Eval(Container.DataItem,"LastRePerson") %> <%# DataBinder.Eval(Container.DataItem,"UpdateTime") %></td></tr>
	</ItemTemplate></asp:Repeater>
</table>
