<%@ WebHandler Language="c#" Class="bbs.IndexPage" %>
