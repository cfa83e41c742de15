-- Tables of SealUseInfo.mdb beside the program (an Access .mdb; off Windows a SQLite file made from
-- this schema by the OleDb stand-in in stubs/OleDb when SealUseInfo.mdb does not exist yet).
-- Columns come from the SQL in src/Data.
CREATE TABLE SealInfo (SealId TEXT(13), SealContent TEXT(80), SealTypeName TEXT(30));
CREATE TABLE SealAcount (Id TEXT(255), Name TEXT(255), USCC TEXT(255), Password TEXT(255), OldPassWord TEXT(255));
CREATE TABLE Seal_DisposableHistory (
  SealId TEXT(13), SealContent TEXT(255), SealTypeName TEXT(30), Operator TEXT(30), DueTime DATETIME,
  HistoryNote TEXT(255), CreateTime DATETIME);
CREATE TABLE Code_SealType (SealTypeId TEXT(6) PRIMARY KEY, SealTypeName TEXT(30), SealTypeNote TEXT(255));
INSERT INTO Code_SealType VALUES ('01', '公章', '');
INSERT INTO Code_SealType VALUES ('02', '财务专用章', '');
INSERT INTO Code_SealType VALUES ('03', '合同专用章', '');
INSERT INTO Code_SealType VALUES ('04', '发票专用章', '');
INSERT INTO Code_SealType VALUES ('05', '法定代表人名章', '');
