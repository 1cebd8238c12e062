<%@ Page Language="c#" AutoEventWireup="false" Inherits="bbs.Manage.UserLevel" %>
<html>
<head>
	<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
	<title>等级设置</title>
	<link href="../skin/default/style.css" type="text/css" rel="stylesheet" />
</head>
<body>
	<h3>等级设置</h3>
	<form runat="server"><table>
		<tr><td>等级 0</td><td><asp:TextBox id="n0" runat="server" /></td></tr>
		<tr><td>等级 1</td><td><asp:TextBox id="n1" runat="server" /> 需要帖数 <asp:TextBox id="t1" runat="server" Columns="6" /></td></tr>
		<tr><td>等级 2</td><td><asp:TextBox id="n2" runat="server" /> 需要帖数 <asp:TextBox id="t2" runat="server" Columns="6" /></td></tr>
		<tr><td>等级 3</td><td><asp:TextBox id="n3" runat="server" /> 需要帖数 <asp:TextBox id="t3" runat="server" Columns="6" /></td></tr>
		<tr><td>等级 4</td><td><asp:TextBox id="n4" runat="server" /> 需要帖数 <asp:TextBox id="t4" runat="server" Columns="6" /></td></tr>
		<tr><td>等级 5</td><td><asp:TextBox id="n5" runat="server" /> 需要帖数 <asp:TextBox id="t5" runat="server" Columns="6" /></td></tr>
		<tr><td>等级 6</td><td><asp:TextBox id="n6" runat="server" /> 需要帖数 <asp:TextBox id="t6" runat="server" Columns="6" /></td></tr>
		<tr><td>等级 7</td><td><asp:TextBox id="n7" runat="server" /> 需要帖数 <asp:TextBox id="t7" runat="server" Columns="6" /></td></tr>
		<tr><td>等级 8</td><td><asp:TextBox id="n8" runat="server" /> 需要帖数 <asp:TextBox id="t8" runat="server" Columns="6" /></td></tr>
		<tr><td>等级 9</td><td><asp:TextBox id="n9" runat="server" /> 需要帖数 <asp:TextBox id="t9" runat="server" Columns="6" /></td></tr>
		<tr><td>等级 10</td><td><asp:TextBox id="n10" runat="server" /> 需要帖数 <asp:TextBox id="t10" runat="server" Columns="6" /></td></tr>
		<tr><td>等级 11</td><td><asp:TextBox id="n11" runat="server" /> 需要帖数 <asp:TextBox id="t11" runat="server" Columns="6" /></td></tr>
		<tr><td>等级 12</td><td><asp:TextBox id="n12" runat="server" /> 需要帖数 <asp:TextBox id="t12" runat="server" Columns="6" /></td></tr>
		<tr><td>等级 13</td><td><asp:TextBox id="n13" runat="server" /> 需要帖数 <asp:TextBox id="t13" runat="server" Columns="6" /></td></tr>
		<tr><td>等级 14</td><td><asp:TextBox id="n14" runat="server" /> 需要帖数 <asp:TextBox id="t14" runat="server" Columns="6" /></td></tr>
		<tr><td>等级 15</td><td><asp:TextBox id="n15" runat="server" /> 需要帖数 <asp:TextBox id="t15" runat="server" Columns="6" /></td></tr>
		<tr><td>等级 16</td><td><asp:TextBox id="n16" runat="server" /> 需要帖数 <asp:TextBox id="t16" runat="server" Columns="6" /></td></tr>
		<tr><td>等级 17</td><td><asp:TextBox id="n17" runat="server" /> 需要帖数 <asp:TextBox id="t17" runat="server" Columns="6" /></td></tr>
		<tr><td>等级 18</td><td><asp:TextBox id="n18" runat="server" /> 需要帖数 <asp:TextBox id="t18" runat="server" Columns="6" /></td></tr>
		<tr><td>等级 19</td><td><asp:TextBox id="n19" runat="server" /> 需要帖数 <asp:TextBox id="t19" runat="server" Columns="6" /></td></tr>
		<tr><td>等级 20</td><td><asp:TextBox id="n20" runat="server" /> 需要帖数 <asp:TextBox id="t20" runat="server" Columns="6" /></td></tr>
		<tr><td>总版主</td><td><asp:TextBox id="nzbz" runat="server" /></td></tr>
		<tr><td>坛主</td><td><asp:TextBox id="ntz" runat="server" /></td></tr>
		<tr><td></td><td><asp:Button id="editnow" runat="server" Text="确定" /></td></tr>
	</table></form>
</body>
</html>
