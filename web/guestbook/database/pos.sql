-- pos_bbs guestbook database (Application["ConnectStrings"]): users and their messages, for the SQLite file pos.mdb.
-- MESSAGE_ID is yyyyMMddHHmmss + the user id in 5 digits; TIME_STAMP is read back as DateTime ('yyyy-MM-dd HH:mm:ss').
-- Seed: one account, admin / admin123.

CREATE TABLE [USR] (
	[USER_ID] VARCHAR(10) NOT NULL PRIMARY KEY,
	[ACCOUNT] VARCHAR(50) COLLATE NOCASE NOT NULL,
	[PASSWORD] VARCHAR(50) COLLATE NOCASE NOT NULL DEFAULT '',
	[NAME] VARCHAR(50) COLLATE NOCASE NOT NULL DEFAULT ''
);

CREATE TABLE [BOARD] (
	[MESSAGE_ID] VARCHAR(19) NOT NULL PRIMARY KEY,
	[USER_ID] VARCHAR(10) NOT NULL,
	[SUBJECT] VARCHAR(255) COLLATE NOCASE NOT NULL DEFAULT '',
	[MESSAGE] TEXT COLLATE NOCASE NOT NULL DEFAULT '',
	[TIME_STAMP] DATETIME NOT NULL
);

INSERT INTO [USR] ([USER_ID], [ACCOUNT], [PASSWORD], [NAME]) VALUES ('1', 'admin', 'admin123', '管理員');
