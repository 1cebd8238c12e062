<%@ Page Language="c#" AutoEventWireup="false" Inherits="bbs.Post" %>
<html>
<head>
	<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
	<title>新增留言</title>
</head>
<body>
	<form runat="server">
		<asp:Label id="lblSubject" runat="server" Text="標題：" /><asp:TextBox id="txtSubject" runat="server" Columns="50" />
		<asp:RequiredFieldValidator id="reqSubject" runat="server" ControlToValidate="txtSubject" ErrorMessage="請輸入標題" /><br />
		<asp:Label id="lblMessage" runat="server" Text="留言：" /><br />
		<asp:TextBox id="txtMessage" runat="server" TextMode="MultiLine" Columns="50" Rows="8" />
		<asp:RequiredFieldValidator id="reqMessage" runat="server" ControlToValidate="txtMessage" ErrorMessage="請輸入留言" /><br />
		<asp:Button id="btnSubmit" runat="server" Text="送出" />
	</form>
</body>
</html>
