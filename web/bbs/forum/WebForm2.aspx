<%@ Page Language="c#" AutoEventWireup="false" Inherits="bbs.forum.WebForm2" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>WebForm2</title></head>
<body></body>
</html>
