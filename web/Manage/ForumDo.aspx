<%@ Page Language="c#" AutoEventWireup="false" Inherits="bbs.Manage.ForumDo" %>
