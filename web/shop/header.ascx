<%@ Control Language="c#" AutoEventWireup="false" Inherits="bbs.shop.header" %>
<asp:Literal id="catlist" runat="server" />
