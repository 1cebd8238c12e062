<%@ Page Language="c#" AutoEventWireup="false" Inherits="bbs.Manage.AllCat" %>
<html>
<head>
	<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
	<title>商品分类管理</title>
	<link href="../skin/default/style.css" type="text/css" rel="stylesheet" />
	<script type="text/javascript">
	function catadel(id, name) { if (confirm("删除此大类以及其中的所有小类？")) location.href = "DelCat.aspx?cataid=" + id + "&cataname=" + name; }
	</script>
</head>
<body>
	<h3>商品分类管理</h3>
	<form runat="server">
		<a href="AddSort.aspx">添加小类</a> | <a href="AddCat.aspx">添加大类</a> | <a href="SortClass.aspx">大类排序</a> | <asp:LinkButton id="globalsort" runat="server">初始化排序</asp:LinkButton>
		<asp:Literal id="catlist" runat="server" />
	</form>
</body>
</html>
