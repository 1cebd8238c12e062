// NowBoard NG client script: the functions the pages' links and generated script call
var ol_html = "";
function w(url, name, features) { window.open(url, name, features); }
// 在线列表：st() 开始一组，s()/gs() 加入用户/访客，ed() 结束，doit() 输出
function st(guest) { ol_html += "<div class=\"i_onlinelist\">"; }
function tip(forum, dowhat, login, use, os, browser, ip, loc) {
	return ("位置：" + forum + "{&br}动作：" + dowhat + "{&br}登录：" + login + "{&br}活动：" + use + "{&br}系统：" + os + "{&br}浏览器：" + browser + "{&br}IP：" + ip + "{&br}来自：" + loc).replace(/\{&br\}/g, "\n").replace(/<[^>]*>/g, "");
}
function s(me, name, grade, forum, dowhat, login, use, os, browser, ip, loc) {
	var t = tip(forum, dowhat, login, use, os, browser, ip, loc);
	ol_html += "<span class=\"i_online_" + grade + "\"></span>" + (grade == "guest" ? name : "<a href=\"UserInfo.aspx?name=" + encodeURIComponent(name) + "\" target=\"_blank\" title=\"" + t + "\">" + (me ? "<b>" + name + "</b>" : name) + "</a>") + " ";
}
function gs(me, forum, dowhat, login, use, os, browser, ip, loc) {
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
// 登录、注册、修改资料页的“更多选项”：显示或隐藏 writemore 所在表格之后的表格
function sm() { var c = document.getElementById("writemore"), t = c; while (t.tagName != "TABLE") t = t.parentNode; do t = t.nextSibling; while (t.tagName != "TABLE"); t.style.display = c.checked ? "" : "none"; }
