// NowBoard NG client script: the functions the pages' links and generated script call
var ol_html = "";
function w(url, name, features) { window.open(url, name, features); }
// 在线列表：st() 开始一组，s()/gs() 加入用户/访客，ed() 结束，doit() 输出
function st(guest) { ol_html += "<div class=\"i_onlinelist\">"; }
function tip(forum, dowhat, login, use, os, browser, ip, loc) {
	return ("位置：" + forum + "{&br}动作：" + dowhat + "{&br}登录：" + login + "{&br}活动：" + use + "{&br}系统：" + os + "{&br}浏览器：" + browser + "{&br}IP：" + ip + "{&br}来自：" + loc).replace(/\{&br\}/g, "\n").replace(/<[^>]*>/g, "");
}
function s(me, name, grade, forum, dowhat, login, use, os, browser, ip, loc) {
	if (typeof me == "string") { location.href = "Search.aspx?keywords=" + encodeURIComponent(me) + "&stype=writer&swriter=both&sforum=" + name; return; } // 帖子中的 s(用户名, 论坛)：搜索此人在本论坛的帖子
	if (arguments.length == 10) return s(me, name, grade, "", forum, dowhat, login, use, os, browser, ip); // Forums 的列表不带论坛名
	var t = tip(forum, dowhat, login, use, os, browser, ip, loc);
	ol_html += "<span class=\"i_online_" + grade + "\"></span>" + (grade == "guest" ? name : "<a href=\"UserInfo.aspx?name=" + encodeURIComponent(name) + "\" target=\"_blank\" title=\"" + t + "\">" + (me ? "<b>" + name + "</b>" : name) + "</a>") + " ";
}
function gs(me, forum, dowhat, login, use, os, browser, ip, loc) {
	if (arguments.length == 8) return gs(me, "", forum, dowhat, login, use, os, browser, ip);
	ol_html += "<span class=\"i_online_guest\" title=\"" + tip(forum, dowhat, login, use, os, browser, ip, loc) + "\"></span>" + (me ? "<b>访客(您)</b>" : "访客") + " ";
}
function ed() { ol_html += "</div>"; }
function doit() { document.write(ol_html); ol_html = ""; }
function flyad(id) { var e = document.getElementById(id); if (e) { e.style.position = "absolute"; e.style.right = "10px"; e.style.top = "200px"; } }
// 调用 NGService.asmx 的 Web 方法(HTTP POST)，返回 <string> 中的文本
function ngservice(method, args) {
	var x = new XMLHttpRequest(), q = [];
	for (var k in args) q.push(k + "=" + encodeURIComponent(args[k]));
	x.open("POST", "NGService.asmx/" + method, false);
	x.setRequestHeader("Content-Type", "application/x-www-form-urlencoded");
	x.send(q.join("&"));
	var s = x.responseXML ? x.responseXML.getElementsByTagName("string")[0] : null;
	return s ? s.textContent : "";
}
// 页首的“管理”：登录后台管理
function ml() {
	var u = prompt("请输入管理员用户名：", ""); if (u == null) return;
	var p = prompt("请输入密码：", ""); if (p == null) return;
	var r = ngservice("AdminLogin", { username: u, password: p });
	if (r == "") location.href = "../images/html/manage.htm"; else alert(r);
}
// 帖子中用户的链接：短消息、好友、ICQ
function sendmsg(name) { w("MessAdd.aspx?to=" + encodeURIComponent(name), "ngmsg", "height=320,width=420"); }
function sendmsgs(to, title, text) { w("MessAdd.aspx?to=" + to + "&msgtitle=" + title + "&msgtext=" + text, "ngmsg", "height=320,width=420"); }
function addfriend(name) { location.href = "Friends.aspx?action=add&name=" + encodeURIComponent(name); }
function q(icq) { w("icqmsg.aspx?to=" + icq, "ngicq", "height=320,width=420"); }
function h(text) { alert(text); }
// 帖子列表：批量管理的全选/反选，查看时间的选择，新窗口/本窗口
function CheckAll(f) { for (var i = 0; i < f.elements.length; i++) if (f.elements[i].name == "topic") f.elements[i].checked = true; }
function FanAll(f) { for (var i = 0; i < f.elements.length; i++) if (f.elements[i].name == "topic") f.elements[i].checked = !f.elements[i].checked; }
function see(sel) { location.href = "Forums.aspx?forum=" + forumid + "&forumpage=" + document.getElementById("forumpage").value + viewstr + "&see=" + sel.value; }
function vm() { var e = document.getElementById("windowmode"); e.className = ngservice("ChangeViewMode", { OldCssClass: e.className }); }
function a(link) { link.target = document.getElementById("windowmode").className == "i_newwindow" ? "_blank" : "_self"; }
// 帖子页：上一主题/下一主题，关注本帖(短消息、邮件)
function hv(id) { return document.getElementById(id).value; }
function nt(type) { eval(ngservice("GetNextTopic", { Type: type, forum: hv("h_forum"), topic: hv("h_topic"), forumpage: hv("h_forumpage"), view: hv("h_view") })); }
function tell(box, type) {
	var c = document.getElementById(box), r = ngservice("ReportTopic", { OldChecked: !c.checked, ReportType: type, forum: hv("h_forum"), topic: hv("h_topic") });
	if (r != "True" && r != "False") { alert(r); return false; }
	c.checked = r == "True"; return true;
}
function getmsgcheck() { return tell("msgtell", "msg"); }
function OutEmailcheck() { return tell("emailtell", "email"); }
// 发帖页：表情和 UBB 标签插入内容框，预览在新窗口打开
function emote(name) { var t = document.getElementById("inpost"); t.value += "[" + name + "]"; t.focus(); }
function ubb(tag) {
	var t = document.getElementById("inpost"), a = t.selectionStart, b = t.selectionEnd;
	t.value = t.value.substring(0, a) + "[" + tag + "]" + t.value.substring(a, b) + "[/" + tag + "]" + t.value.substring(b); t.focus();
}
function page_change() { } // 切换简单/高级模式：回发时服务器保留已填写的内容
function pv(f) { var p = document.getElementById("previewfirst_0"); f.target = p && p.checked ? "_blank" : "_self"; }
// 后台管理：在提示框中编辑隐藏域里的名单
function el(id, t) { var e = document.getElementById(id), v = prompt(t + "（用逗号分隔）：", e.value); if (v != null) e.value = v; }
// 后台用户管理的“编辑威望”
function rt(name) { w("../Ratings.aspx?name=" + encodeURIComponent(name), "rating", "height=300,width=420"); }
// 登录、注册、修改资料页的“更多选项”：显示或隐藏 writemore 所在表格之后的表格
function sm() { var c = document.getElementById("writemore"), t = c; while (t.tagName != "TABLE") t = t.parentNode; do t = t.nextSibling; while (t.tagName != "TABLE"); t.style.display = c.checked ? "" : "none"; }
