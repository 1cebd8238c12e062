<%@ Page Language="c#" AutoEventWireup="false" Inherits="bbs.shop.ShopDefault" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="header.ascx" %>
<%@ Register TagPrefix="uc" TagName="CatList" Src="catlist.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="shopfooter.ascx" %>
<html>
<head>
	<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
	<title><asp:Literal id="ietitle" runat="server" /></title>
	<asp:Literal id="metawords" runat="server" />
	<asp:Literal id="iecss" runat="server" />
</head>
<body>
	<uc:Header id="myheader" runat="server" />
	<uc:CatList id="mycatlist" runat="server" />
	<uc:Footer id="myfooter" runat="server" />
</body>
</html>
