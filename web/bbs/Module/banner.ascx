<%@ Control Language="c#" AutoEventWireup="false" Inherits="bbs.Module.banner" %>
<h2>论坛</h2>
<p><a href="default.aspx">论坛首页</a> | <a href="forum/WebForm1.aspx">注册</a> | <a href="forum/Login.aspx">登录</a> | <a href="WebForm1.aspx">天气预报</a> | <a href="Admin/admin_login.aspx">管理</a></p>
