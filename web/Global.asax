<%@ Application Inherits="bbs.Global" %>
