<%@ Page Language="c#" AutoEventWireup="false" %>
<%@ Register TagPrefix="uc" TagName="banner" Src="Module/banner.ascx" %>
<%@ Register TagPrefix="uc" TagName="WebUserControl1" Src="WebUserControl1.ascx" %>
<%@ Register TagPrefix="uc" TagName="friendurl" Src="Module/friendurl.ascx" %>
<%@ Register TagPrefix="uc" TagName="friendlink" Src="Module/friendlink.ascx" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>论坛首页</title></head>
<body>
	<uc:banner id="banner" runat="server" />
	<uc:WebUserControl1 id="WebUserControl1" runat="server" />
	<uc:friendurl id="friendurl" runat="server" />
	<uc:friendlink id="friendlink" runat="server" />
</body>
</html>
