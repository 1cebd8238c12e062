<%@ Page Language="c#" AutoEventWireup="false" Inherits="bbs.WebForm1" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>天气预报</title></head>
<body></body>
</html>
