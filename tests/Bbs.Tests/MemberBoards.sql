-- MemberTests: a 保密论坛 entered with its password.
INSERT INTO [ng_board] ([id], [ng_bbsname], [ng_bbsby], [ng_boardname], [ng_boardby], [ng_boardtype], [userpassword])
VALUES (41, '综合讨论区', 0, '测试保密论坛', 41, '保密论坛', 'secret41');
