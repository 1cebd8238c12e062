-- TopicTests: an open board (guests may post) with its own settings (disabled word, two topics/posts a page), and a board to move topics to.
INSERT INTO [ng_board] ([id], [ng_bbsname], [ng_bbsby], [ng_boardname], [ng_boardby], [ng_boardtype], [ng_manager], [ng_newvar], [ng_boardpagesize], [ng_topicpagesize], [ng_disableword])
VALUES (31, '综合讨论区', 0, '测试开放论坛', 31, '开放论坛', 'tmod', 1, 2, 2, '禁用词');
INSERT INTO [ng_board] ([id], [ng_bbsname], [ng_bbsby], [ng_boardname], [ng_boardby], [ng_boardtype])
VALUES (32, '综合讨论区', 0, '测试移入论坛', 32, '正规论坛');
