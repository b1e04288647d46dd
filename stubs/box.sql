-- Stand-in for the factory database of a new reading box (hidden/pelrazo.db): the tables the
-- manager reads and writes, epl_books in the older layout that Update101ToRecToUDisk upgrades.
CREATE TABLE epl_books (ID integer PRIMARY KEY AUTOINCREMENT,bookId varchar(20),bookVersion varchar(200),bookName varchar(200),bookAuthor varchar(200),bookPage integer,bookSize integer,bookPress varchar(200),bookAge integer,bookIntroduction text,avgScore integer,bookPrice varchar(20),bookmarketPrice varchar(20),bookPlayPath varchar(255),bookCoverUrl varchar(255),bookPinyin varchar(200),cateId integer,updateTime datetime,recentPlayTime datetime,topicClassCode varchar(50),domainClassCode varchar(50),subDomainClassCode varchar(50));
CREATE TABLE epl_book_class (ID integer PRIMARY KEY AUTOINCREMENT,bookId varchar(20),topicClassCode varchar(50),domainClassCode varchar(50),subDomainClassCode varchar(50));
CREATE TABLE epl_initialization (SN varchar(50),isActived integer DEFAULT 0,activeTime datetime,endTime datetime,maxDownloadNum integer,isPreview integer DEFAULT 1,framework varchar(200),deviceId varchar(200),lastUpdateTime datetime,remark varchar(200),softwareIntroduction text,FAQ text);
INSERT INTO epl_initialization (SN, isActived, isPreview, framework, deviceId, remark) VALUES ('', 0, 1, '', '', '1.0.1');
CREATE TABLE epl_framework (ID integer PRIMARY KEY AUTOINCREMENT,framework varchar(200),updateTime datetime,remark varchar(200));
CREATE TABLE epl_topic_class (ID integer PRIMARY KEY AUTOINCREMENT,class_code varchar(50),class_name varchar(200),level varchar(10),parent_code varchar(50),idx integer);
CREATE TABLE epl_domain_class (id integer PRIMARY KEY,domain_code varchar(50),domain_name varchar(200),level varchar(10),parent_code varchar(50),idx integer);
