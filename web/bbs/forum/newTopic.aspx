<%@ Page Language="c#" AutoEventWireup="false" Inherits="bbs.Components.newTopic" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>发表新帖</title></head>
<body>
<form runat="server">
	标题：<input id="txtCaption" type="text" size="50" runat="server" /><asp:RequiredFieldValidator id="RequiredFieldValidator1" runat="server" ControlToValidate="txtCaption" ErrorMessage="请输入标题" /><br />
	心情：<asp:RadioButtonList id="Miange" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow"><asp:ListItem Selected="True">平静</asp:ListItem><asp:ListItem>高兴</asp:ListItem><asp:ListItem>难过</asp:ListItem></asp:RadioButtonList><br />
	内容：<asp:TextBox id="message" runat="server" TextMode="MultiLine" Rows="10" Columns="60" /><asp:RequiredFieldValidator id="RequiredFieldValidator2" runat="server" ControlToValidate="message" ErrorMessage="请输入内容" /><br />
	<input id="btnSubmit" type="submit" value="发表" runat="server" /> <input id="btnCancel" type="submit" value="返回" causesvalidation="false" runat="server" />
</form>
</body>
</html>
