-- The manager database (db/pelrazo.db), made by DBInitBLL.InitManagerDB("db/manager.sql").
CREATE TABLE epl_initialization (framework TEXT, remark TEXT);
INSERT INTO epl_initialization (framework, remark) VALUES ('', '');
CREATE TABLE local_books (ID integer PRIMARY KEY AUTOINCREMENT,bookId text,bookVersion text,bookName text,bookAuthor text,bookPage integer,bookSize integer,bookPress text,bookAge integer,bookIntroduction text,avgScore integer,bookPrice text,bookmarketPrice text,bookPlayPath text,bookCoverUrl text,bookPinyin text,cateId integer,updateTime text,createTime text,favoriteId integer,topicClassCode text,domainClassCode text,subDomainClassCode text,hasTeachModel BOOLEAN);
CREATE TABLE epl_user (id INTEGER PRIMARY KEY AUTOINCREMENT, memberName TEXT, password TEXT, autoLogin INTEGER);
CREATE TABLE setting (CloseChoice INTEGER, DownloadThreadCount INTEGER);
INSERT INTO setting (CloseChoice, DownloadThreadCount) VALUES (0, 5);
CREATE TABLE device (ID INTEGER PRIMARY KEY AUTOINCREMENT, MachineId TEXT, MachineName TEXT, MachineType INTEGER, Version TEXT, MaxBookCount INTEGER, CurrentBookCount INTEGER, AuthorityTime TEXT, AuthorityEndTime TEXT, IsActivated INTEGER);
