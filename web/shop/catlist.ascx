<%@ Control Language="c#" AutoEventWireup="false" Inherits="bbs.shop.CatList" %>
<asp:Literal id="catlist" runat="server" />
