-- NowBoard NG database (var.ng_conn): tables ng_* for the SQLite file ng.mdb.
-- Declared types drive the value types: INT -> Int32, BIT -> bool (1/0), DATETIME -> DateTime
-- ('yyyy-MM-dd HH:mm:ss'), VARCHAR/TEXT -> string. Text is COLLATE NOCASE, as Jet compares text.
-- A category is no table of its own: each board row carries its category name (ng_bbsname) and
-- order (ng_bbsby, 0-based); ng_boardby orders the boards inside the category. ng_cat is the same
-- layout for the shop categories (商品大类/小类).

CREATE TABLE [ng_user] (
	[id] INTEGER PRIMARY KEY AUTOINCREMENT,
	[username] VARCHAR(12) COLLATE NOCASE NOT NULL DEFAULT '',
	[userpassword] VARCHAR(50) COLLATE NOCASE NOT NULL DEFAULT '',
	[email] VARCHAR(50) COLLATE NOCASE NOT NULL DEFAULT '',
	[ipaddress] VARCHAR(15) COLLATE NOCASE NOT NULL DEFAULT '',
	[userquestion] VARCHAR(50) COLLATE NOCASE NOT NULL DEFAULT '',
	[useranswer] VARCHAR(50) COLLATE NOCASE NOT NULL DEFAULT '',
	[sex] VARCHAR(10) COLLATE NOCASE NOT NULL DEFAULT '',
	[born_year] VARCHAR(4) COLLATE NOCASE NOT NULL DEFAULT '',
	[born_other] VARCHAR(5) COLLATE NOCASE NOT NULL DEFAULT '',
	[education] VARCHAR(50) COLLATE NOCASE NOT NULL DEFAULT '',
	[marry] VARCHAR(50) COLLATE NOCASE NOT NULL DEFAULT '',
	[job] VARCHAR(50) COLLATE NOCASE NOT NULL DEFAULT '',
	[homepage] VARCHAR(255) COLLATE NOCASE NOT NULL DEFAULT '',
	[oicqnumber] VARCHAR(15) COLLATE NOCASE NOT NULL DEFAULT '',
	[icqnumber] VARCHAR(15) COLLATE NOCASE NOT NULL DEFAULT '',
	[location] VARCHAR(255) COLLATE NOCASE NOT NULL DEFAULT '',
	[userflag] VARCHAR(20) COLLATE NOCASE NOT NULL DEFAULT '',
	[membertitle] VARCHAR(50) COLLATE NOCASE NOT NULL DEFAULT '',
	[jhmp] VARCHAR(20) COLLATE NOCASE NOT NULL DEFAULT '',
	[interests] TEXT COLLATE NOCASE NOT NULL DEFAULT '',
	[signature] TEXT COLLATE NOCASE NOT NULL DEFAULT '',
	[signatureusehtml] BIT NOT NULL DEFAULT 0,
	[signatureuseng] BIT NOT NULL DEFAULT 0,
	[showemail] INT NOT NULL DEFAULT 0,
	[useravatar] VARCHAR(255) COLLATE NOCASE NOT NULL DEFAULT '',
	[upavatar] VARCHAR(255) COLLATE NOCASE NOT NULL DEFAULT '',
	[avatarwidth] INT NOT NULL DEFAULT 0,
	[avatarheight] INT NOT NULL DEFAULT 0,
	[usersx] INT NOT NULL DEFAULT 0,
	[userxz] INT NOT NULL DEFAULT 0,
	[timespan] INT NOT NULL DEFAULT 0,
	[mymoney] INT NOT NULL DEFAULT 0,
	[meili] INT NOT NULL DEFAULT 0,
	[addjy] INT NOT NULL DEFAULT 0,
	[rating] INT NOT NULL DEFAULT 0,
	[topicnum] INT NOT NULL DEFAULT 0,
	[postnum] INT NOT NULL DEFAULT 0,
	[postdel] INT NOT NULL DEFAULT 0,
	[visitnum] INT NOT NULL DEFAULT 0,
	[joineddate] DATETIME NOT NULL DEFAULT (datetime('now','localtime')),
	[lastgone] DATETIME NOT NULL DEFAULT (datetime('now','localtime')),
	[lastread] DATETIME NOT NULL DEFAULT (datetime('now','localtime')),
	[lastpostdate] DATETIME NOT NULL DEFAULT (datetime('now','localtime')),
	[lastposttopic] VARCHAR(255) COLLATE NOCASE NOT NULL DEFAULT '',
	[friendlist] TEXT COLLATE NOCASE NOT NULL DEFAULT '',
	[favlist] TEXT COLLATE NOCASE NOT NULL DEFAULT '',
	[leavemsg] VARCHAR(50) COLLATE NOCASE NOT NULL DEFAULT ''
);

-- Settings columns (can_*, open_*, show_*, page sizes...) count only when ng_newvar is set;
-- their defaults are those of var.BoardVar.
CREATE TABLE [ng_board] (
	[id] INTEGER PRIMARY KEY AUTOINCREMENT,
	[ng_bbsname] VARCHAR(50) COLLATE NOCASE NOT NULL DEFAULT '',
	[ng_bbsby] INT NOT NULL DEFAULT 0,
	[ng_boardname] VARCHAR(50) COLLATE NOCASE NOT NULL DEFAULT '',
	[ng_boardby] INT NOT NULL DEFAULT 0,
	[ng_boardtype] VARCHAR(8) COLLATE NOCASE NOT NULL DEFAULT '',
	[ng_intro] TEXT COLLATE NOCASE NOT NULL DEFAULT '',
	[ng_manager] VARCHAR(255) COLLATE NOCASE NOT NULL DEFAULT '',
	[ng_chkuser] TEXT COLLATE NOCASE NOT NULL DEFAULT '',
	[userpassword] VARCHAR(50) COLLATE NOCASE NOT NULL DEFAULT '',
	[ng_logo] VARCHAR(255) COLLATE NOCASE NOT NULL DEFAULT '',
	[ng_icon] VARCHAR(255) COLLATE NOCASE NOT NULL DEFAULT '',
	[ng_skin] VARCHAR(50) COLLATE NOCASE NOT NULL DEFAULT '',
	[ng_ads_header] TEXT COLLATE NOCASE NOT NULL DEFAULT '',
	[ng_ads_footer] TEXT COLLATE NOCASE NOT NULL DEFAULT '',
	[ng_newvar] BIT NOT NULL DEFAULT 0,
	[ng_mustlogin] BIT NOT NULL DEFAULT 0,
	[open_poll] BIT NOT NULL DEFAULT 1,
	[open_event] BIT NOT NULL DEFAULT 1,
	[open_rec] BIT NOT NULL DEFAULT 1,
	[open_note] BIT NOT NULL DEFAULT 1,
	[ng_boardpagesize] INT NOT NULL DEFAULT 20,
	[ng_boardpagecount] INT NOT NULL DEFAULT 10,
	[ng_titleshow] INT NOT NULL DEFAULT 40,
	[ng_topicpagesize] INT NOT NULL DEFAULT 10,
	[ng_topicpagecount] INT NOT NULL DEFAULT 10,
	[ng_reloadtime] INT NOT NULL DEFAULT 0,
	[ng_maxtop] INT NOT NULL DEFAULT 5,
	[show_iplen] VARCHAR(11) COLLATE NOCASE NOT NULL DEFAULT '4,4,4,4,4,2',
	[show_location] VARCHAR(11) COLLATE NOCASE NOT NULL DEFAULT '1,1,1,1,1,1',
	[can_html] BIT NOT NULL DEFAULT 0,
	[can_ng] BIT NOT NULL DEFAULT 1,
	[can_ng_img] BIT NOT NULL DEFAULT 1,
	[can_ng_flash] BIT NOT NULL DEFAULT 0,
	[can_ng_sound] BIT NOT NULL DEFAULT 0,
	[can_ng_media] BIT NOT NULL DEFAULT 0,
	[can_ng_font] BIT NOT NULL DEFAULT 1,
	[can_emote] BIT NOT NULL DEFAULT 1,
	[can_emote_count] INT NOT NULL DEFAULT 5,
	[can_smilie] BIT NOT NULL DEFAULT 1,
	[can_msgtell] BIT NOT NULL DEFAULT 1,
	[can_emailtell] BIT NOT NULL DEFAULT 0,
	[can_pollcount] INT NOT NULL DEFAULT 10,
	[can_upfilesize] INT NOT NULL DEFAULT 200,
	[can_upfiletypes] VARCHAR(255) COLLATE NOCASE NOT NULL DEFAULT 'gif,jpg,png,zip,txt',
	[ng_disableword] TEXT COLLATE NOCASE NOT NULL DEFAULT '',
	[ng_replaceword] TEXT COLLATE NOCASE NOT NULL DEFAULT ''
);

CREATE TABLE [ng_cat] (
	[id] INTEGER PRIMARY KEY AUTOINCREMENT,
	[ng_bbsname] VARCHAR(50) COLLATE NOCASE NOT NULL DEFAULT '',
	[ng_bbsby] INT NOT NULL DEFAULT 0,
	[ng_boardname] VARCHAR(50) COLLATE NOCASE NOT NULL DEFAULT '',
	[ng_boardby] INT NOT NULL DEFAULT 0,
	[ng_boardtype] VARCHAR(8) COLLATE NOCASE NOT NULL DEFAULT '',
	[ng_intro] TEXT COLLATE NOCASE NOT NULL DEFAULT '',
	[ng_manager] VARCHAR(255) COLLATE NOCASE NOT NULL DEFAULT '',
	[ng_chkuser] TEXT COLLATE NOCASE NOT NULL DEFAULT '',
	[userpassword] VARCHAR(50) COLLATE NOCASE NOT NULL DEFAULT '',
	[ng_logo] VARCHAR(255) COLLATE NOCASE NOT NULL DEFAULT '',
	[ng_icon] VARCHAR(255) COLLATE NOCASE NOT NULL DEFAULT '',
	[ng_skin] VARCHAR(50) COLLATE NOCASE NOT NULL DEFAULT '',
	[ng_ads_header] TEXT COLLATE NOCASE NOT NULL DEFAULT '',
	[ng_ads_footer] TEXT COLLATE NOCASE NOT NULL DEFAULT '',
	[ng_newvar] BIT NOT NULL DEFAULT 0
);

-- sorttime: yyyyMMddHHmmss + milliseconds (3 digits); year+4000 marks a pinned topic.
-- upfileendname: the attachment's extension, or "True"/"False" (show results before voting) for a poll.
CREATE TABLE [ng_topic] (
	[id] INTEGER PRIMARY KEY AUTOINCREMENT,
	[forumid] INT NOT NULL DEFAULT 0,
	[ng_title] VARCHAR(255) COLLATE NOCASE NOT NULL DEFAULT '',
	[writer] VARCHAR(12) COLLATE NOCASE NOT NULL DEFAULT '',
	[writetime] DATETIME NOT NULL DEFAULT (datetime('now','localtime')),
	[hits] INT NOT NULL DEFAULT 0,
	[renum] INT NOT NULL DEFAULT 0,
	[relist] TEXT COLLATE NOCASE NOT NULL DEFAULT ',',
	[msglist] TEXT COLLATE NOCASE NOT NULL DEFAULT ',',
	[emaillist] TEXT COLLATE NOCASE NOT NULL DEFAULT ',',
	[myface] VARCHAR(50) COLLATE NOCASE NOT NULL DEFAULT '',
	[lastposter] VARCHAR(12) COLLATE NOCASE NOT NULL DEFAULT '',
	[lastposttext] VARCHAR(50) COLLATE NOCASE NOT NULL DEFAULT '',
	[lastposttime] DATETIME NOT NULL DEFAULT (datetime('now','localtime')),
	[sorttime] VARCHAR(20) COLLATE NOCASE NOT NULL DEFAULT '',
	[upfileendname] VARCHAR(10) COLLATE NOCASE NOT NULL DEFAULT '',
	[polltext] TEXT COLLATE NOCASE NOT NULL DEFAULT '',
	[pollmore] INT NOT NULL DEFAULT 0,
	[pollnum] INT NOT NULL DEFAULT 0,
	[isdeleted] BIT NOT NULL DEFAULT 0,
	[isgood] BIT NOT NULL DEFAULT 0,
	[islock] BIT NOT NULL DEFAULT 0
);

-- Every post; the topic's own first post has parentid = topic id and myface '*'.
CREATE TABLE [ng_post] (
	[id] INTEGER PRIMARY KEY AUTOINCREMENT,
	[parentid] INT NOT NULL DEFAULT 0,
	[forumid] INT NOT NULL DEFAULT 0,
	[ng_title] VARCHAR(255) COLLATE NOCASE NOT NULL DEFAULT '',
	[ng_subject] TEXT COLLATE NOCASE NOT NULL DEFAULT '',
	[writer] VARCHAR(12) COLLATE NOCASE NOT NULL DEFAULT '',
	[writetime] DATETIME NOT NULL DEFAULT (datetime('now','localtime')),
	[ip] VARCHAR(20) COLLATE NOCASE NOT NULL DEFAULT '',
	[myface] VARCHAR(50) COLLATE NOCASE NOT NULL DEFAULT '',
	[upfilename] VARCHAR(255) COLLATE NOCASE NOT NULL DEFAULT '',
	[signflag] BIT NOT NULL DEFAULT 0,
	[useemote] BIT NOT NULL DEFAULT 0,
	[usehtml] BIT NOT NULL DEFAULT 0,
	[useng] BIT NOT NULL DEFAULT 0,
	[usesmilie] BIT NOT NULL DEFAULT 0
);

-- Short messages: the recipient's row has sendbox 0, the sender's copy sendbox 1.
CREATE TABLE [ng_qq] (
	[id] INTEGER PRIMARY KEY AUTOINCREMENT,
	[fromwho] VARCHAR(20) COLLATE NOCASE NOT NULL DEFAULT '',
	[towho] VARCHAR(20) COLLATE NOCASE NOT NULL DEFAULT '',
	[msgtitle] VARCHAR(80) COLLATE NOCASE NOT NULL DEFAULT '',
	[msgtext] TEXT COLLATE NOCASE NOT NULL DEFAULT '',
	[sendtime] DATETIME NOT NULL DEFAULT (datetime('now','localtime')),
	[readed] BIT NOT NULL DEFAULT 0,
	[sendbox] BIT NOT NULL DEFAULT 0
);

-- Allied forums (联盟论坛).
CREATE TABLE [ng_link] (
	[id] INTEGER PRIMARY KEY AUTOINCREMENT,
	[forumname] VARCHAR(50) COLLATE NOCASE NOT NULL DEFAULT '',
	[forumurl] VARCHAR(255) COLLATE NOCASE NOT NULL DEFAULT '',
	[logourl] VARCHAR(255) COLLATE NOCASE NOT NULL DEFAULT '',
	[signature] VARCHAR(255) COLLATE NOCASE NOT NULL DEFAULT ''
);

-- 小字报: notes of a board, shown for 48 hours.
CREATE TABLE [ng_msg] (
	[id] INTEGER PRIMARY KEY AUTOINCREMENT,
	[smsgforum] INT NOT NULL DEFAULT 0,
	[smsgtitle] VARCHAR(80) COLLATE NOCASE NOT NULL DEFAULT '',
	[smsgtext] TEXT COLLATE NOCASE NOT NULL DEFAULT '',
	[smsgwriter] VARCHAR(12) COLLATE NOCASE NOT NULL DEFAULT '',
	[smsgwritetime] DATETIME NOT NULL DEFAULT (datetime('now','localtime'))
);

-- Announcements (公告); forum -1 is the whole site.
CREATE TABLE [ng_note] (
	[id] INTEGER PRIMARY KEY AUTOINCREMENT,
	[forum] INT NOT NULL DEFAULT -1,
	[writer] VARCHAR(20) COLLATE NOCASE NOT NULL DEFAULT '',
	[notetitle] VARCHAR(100) COLLATE NOCASE NOT NULL DEFAULT '',
	[notetext] TEXT COLLATE NOCASE NOT NULL DEFAULT '',
	[notetime] DATETIME NOT NULL DEFAULT (datetime('now','localtime'))
);

-- Seed: the administrator (password admin123; userpassword = inc.encodePWD("admin123", ipaddress),
-- the upper-case MD5 of "admin123127.0.0.1"), one category with one board, one shop category, a welcome topic.
INSERT INTO [ng_user] ([id], [username], [userpassword], [email], [ipaddress], [sex], [showemail], [timespan], [topicnum], [postnum], [lastposttopic])
VALUES (1, 'admin', '19C430D8E681A2653865EE30CB265DA8', 'admin@localhost', '127.0.0.1', '保密', 1, 0, 1, 1,
	'<a target="_blank" href="Topics.aspx?forum=1&topic=1&topicpage=1#f1">欢迎光临本论坛</a>');

INSERT INTO [ng_board] ([id], [ng_bbsname], [ng_bbsby], [ng_boardname], [ng_boardby], [ng_boardtype], [ng_intro], [ng_logo], [ng_skin])
VALUES (1, '综合讨论区', 0, '新手上路', 0, '正规论坛', '新用户报到，论坛使用帮助', 'images/logo.gif', 'default');

INSERT INTO [ng_cat] ([id], [ng_bbsname], [ng_bbsby], [ng_boardname], [ng_boardby]) VALUES (1, '数码产品', 0, '手机', 0);

INSERT INTO [ng_topic] ([id], [forumid], [ng_title], [writer], [writetime], [hits], [renum], [myface], [lastposter], [lastposttext], [lastposttime], [sorttime])
VALUES (1, 1, '欢迎光临本论坛', 'admin', datetime('now','localtime'), 1, 0, 'face1.gif', '', '欢迎使用 NowBoard NG！', datetime('now','localtime'),
	strftime('%Y%m%d%H%M%S','now','localtime') || '000');

INSERT INTO [ng_post] ([id], [parentid], [forumid], [ng_title], [ng_subject], [writer], [writetime], [ip], [myface], [signflag], [useemote], [usehtml], [useng], [usesmilie])
SELECT 1, [id], [forumid], [ng_title], '欢迎使用 NowBoard NG！这是论坛建立时自动发表的第一个主题。管理员可以在管理页面添加分类和论坛，并请尽快修改默认密码。', [writer], [writetime], '127.0.0.1', '*', 1, 1, 0, 1, 1
FROM [ng_topic] WHERE [id]=1;

UPDATE [ng_user] SET [lastpostdate]=(SELECT [writetime] FROM [ng_topic] WHERE [id]=1) WHERE [id]=1;
