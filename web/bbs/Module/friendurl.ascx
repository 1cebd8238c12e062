<%@ Control Language="c#" AutoEventWireup="false" Inherits="bbs.Module.friendurl" %>
<h3>友情链接</h3>
