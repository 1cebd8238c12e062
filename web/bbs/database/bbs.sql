-- The Operator/Function forum under /bbs/ (UsersDB, ArticleDB, FunctionDB, FriendLink, Count over the Jet
-- stand-in; DiscussionDB through the SQL Server stand-in): the SQLite file bbs.mdb is created from this.
-- Column order matters where pages read ItemArray[n] of "select *": Operator[2]=LoginPwd (admin_main),
-- bbs_function[1]/[2]=FunctionName/FunctionDesc (editfunction), bbs_link[1]/[2]=LinkDEC/Link_URL (editlink).
-- WAL: a reader the code leaves open (a call that fails before its Close) must not lock out writers, as
-- it does not in Jet.
PRAGMA journal_mode=WAL;

CREATE TABLE [Operator] (
	[UserID] INTEGER PRIMARY KEY AUTOINCREMENT,
	[LoginName] VARCHAR(50) COLLATE NOCASE NOT NULL DEFAULT '',
	[LoginPwd] VARCHAR(50) COLLATE NOCASE NOT NULL DEFAULT '',
	[Sex] INT NOT NULL DEFAULT 0,
	[Email] VARCHAR(100) COLLATE NOCASE NOT NULL DEFAULT '',
	[CreateDate] DATETIME,
	[Icon] VARCHAR(50) COLLATE NOCASE NOT NULL DEFAULT '',
	[qq] INT,
	[home] VARCHAR(50) COLLATE NOCASE NOT NULL DEFAULT '',
	[IsAdmin] BIT NOT NULL DEFAULT 0,
	[TopicCount] INT NOT NULL DEFAULT 0
);

CREATE TABLE [bbs_function] (
	[FunctionID] INTEGER PRIMARY KEY AUTOINCREMENT,
	[FunctionName] VARCHAR(50) COLLATE NOCASE NOT NULL DEFAULT '',
	[FunctionDesc] VARCHAR(200) COLLATE NOCASE NOT NULL DEFAULT '',
	[LastRePerson] VARCHAR(50) COLLATE NOCASE NOT NULL DEFAULT '',
	[LastReTopic] VARCHAR(50) COLLATE NOCASE NOT NULL DEFAULT '',
	[TopicForumCount] INT NOT NULL DEFAULT 0,
	[ReplyForumCount] INT NOT NULL DEFAULT 0,
	[UpdateTime] DATETIME
);

CREATE TABLE [bbs_Topic] (
	[TopicID] INTEGER PRIMARY KEY AUTOINCREMENT,
	[TopicCaption] VARCHAR(50) COLLATE NOCASE NOT NULL DEFAULT '',
	[TopicDetail] TEXT COLLATE NOCASE NOT NULL DEFAULT '',
	[TopicMiange] VARCHAR(50) COLLATE NOCASE NOT NULL DEFAULT '',
	[OperatorID] INT NOT NULL DEFAULT 0,
	[CreateTime] DATETIME,
	[IsTop] BIT NOT NULL DEFAULT 0,
	[IsGood] BIT NOT NULL DEFAULT 0,
	[IsDelete] BIT NOT NULL DEFAULT 0,
	[FunctionID] INT NOT NULL DEFAULT 0,
	[ClickCount] INT NOT NULL DEFAULT 0,
	[ReplyCount] INT NOT NULL DEFAULT 0
);

CREATE TABLE [bbs_Forum] (
	[ForumID] INTEGER PRIMARY KEY AUTOINCREMENT,
	[ForumCaption] VARCHAR(100) COLLATE NOCASE NOT NULL DEFAULT '',
	[FatherID] INT NOT NULL DEFAULT 0,
	[ForumDetail] TEXT COLLATE NOCASE NOT NULL DEFAULT '',
	[OperatorID] INT NOT NULL DEFAULT 0,
	[ReplyTime] DATETIME
);

CREATE TABLE [bbs_link] (
	[LinkID] INTEGER PRIMARY KEY AUTOINCREMENT,
	[LinkDEC] VARCHAR(100) COLLATE NOCASE NOT NULL DEFAULT '',
	[Link_URL] VARCHAR(255) COLLATE NOCASE NOT NULL DEFAULT ''
);

INSERT INTO [Operator] ([LoginName],[LoginPwd],[Email],[CreateDate],[IsAdmin]) VALUES ('admin','admin123','admin@localhost','2024-01-01 00:00:00',1);
INSERT INTO [Operator] ([LoginName],[LoginPwd],[Email],[CreateDate]) VALUES ('member','member123','member@localhost','2024-01-01 00:00:00');
INSERT INTO [bbs_function] ([FunctionName],[FunctionDesc]) VALUES ('新手上路','新用户的问题与交流');
