<%@ Page Language="c#" AutoEventWireup="false" Inherits="bbs.Components.WebForm1" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>用户注册</title></head>
<body>
<form runat="server">
	用户名：<asp:TextBox id="LoginName" runat="server" /><asp:RequiredFieldValidator id="RequiredFieldValidator1" runat="server" ControlToValidate="LoginName" ErrorMessage="请输入用户名" /><asp:CustomValidator id="CustomValidator1" runat="server" ControlToValidate="LoginName" ErrorMessage="该用户名已被注册" /><br />
	性别：<asp:RadioButtonList id="Sex" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow"><asp:ListItem Value="1" Selected="True">男</asp:ListItem><asp:ListItem Value="0">女</asp:ListItem></asp:RadioButtonList><br />
	密码：<input id="pwd" type="password" runat="server" /><asp:RequiredFieldValidator id="RequiredFieldValidator2" runat="server" ControlToValidate="pwd" ErrorMessage="请输入密码" /><br />
	确认密码：<input id="againpwd" type="password" runat="server" /><asp:CompareValidator id="CompareValidator1" runat="server" ControlToValidate="againpwd" ControlToCompare="pwd" ErrorMessage="两次密码不一致" /><br />
	Email：<input id="email" type="text" runat="server" /><br />
	头像：<asp:DropDownList id="myDrop" runat="server"><asp:ListItem Value="1.gif">头像一</asp:ListItem><asp:ListItem Value="2.gif">头像二</asp:ListItem></asp:DropDownList><br />
	QQ：<input id="qq" type="text" runat="server" /><asp:RequiredFieldValidator id="RequiredFieldValidator5" runat="server" ControlToValidate="qq" ErrorMessage="请输入QQ号" /><asp:RangeValidator id="RangeValidator1" runat="server" ControlToValidate="qq" Type="Integer" MinimumValue="0" MaximumValue="2147483647" ErrorMessage="QQ号应为数字" /><br />
	主页：<input id="home" type="text" runat="server" /><br />
	验证码：<asp:TextBox id="txtCOD" runat="server" Columns="4" /><asp:Image id="Image1" runat="server" ImageUrl="gif.aspx" /><br />
	<asp:CheckBox id="CheckBox1" runat="server" Text="我已阅读并同意论坛条款" /><br />
	<asp:Button id="submit" runat="server" Text="注册" />
</form>
</body>
</html>
