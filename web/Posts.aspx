<%@ Page Language="c#" AutoEventWireup="false" Inherits="bbs.Posts" %>
<html>
<head>
	<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
	<title><asp:Literal id="ietitle" runat="server" /></title>
	<asp:Literal id="metawords" runat="server" />
	<link href="skin/default/style.css" type="text/css" rel="stylesheet" />
</head>
<body>
	<asp:Literal id="postshow" runat="server" />
</body>
</html>
