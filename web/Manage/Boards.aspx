<%@ Page Language="c#" AutoEventWireup="false" Inherits="bbs.Manage.Boards" %>
<html>
<head>
	<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
	<title>论坛管理</title>
	<link href="../skin/default/style.css" type="text/css" rel="stylesheet" />
	<script type="text/javascript">
	function catadel(id, name) { if (confirm("删除此分类以及其中所有的论坛和帖子？")) location.href = "DelBoard.aspx?cataid=" + id + "&cataname=" + name; }
	function forumdel(id) { if (confirm("删除此论坛以及其中所有的帖子？")) location.href = "ForumDo.aspx?action=delete&forum=" + id; }
	function delconfig(id) { if (confirm("删除此论坛的自定义选项？")) location.href = "Configs.aspx?action=delete&forum=" + id; }
	function delother(id, act, name) { if (confirm("删除此论坛的所有这些帖子？")) location.href = "ForumDo.aspx?action=" + act + "&forum=" + id; }
	</script>
</head>
<body>
	<h3>论坛管理</h3>
	<form runat="server">
		<a href="ForumAdd.aspx">添加论坛</a> | <a href="AddBoard.aspx">添加分类</a> | <a href="SortBoard.aspx">分类排序</a> | <asp:LinkButton id="globalsort" runat="server">初始化排序</asp:LinkButton>
		<asp:Literal id="forumlist" runat="server" />
	</form>
</body>
</html>
