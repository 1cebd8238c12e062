<%@ WebService Language="c#" Class="bbs.NGService" %>
