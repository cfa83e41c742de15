-- Tables of the Seal.SoftDog database (an Access .mdb; off Windows a SQLite file made from this
-- schema by the OleDb stand-in in stubs/OleDb when SealSoftDog.mdb does not exist beside it).
-- Columns come from the SQL in src/Dal.
CREATE TABLE CODE_AREA (BH TEXT(10) PRIMARY KEY, MC TEXT(50), MS TEXT(255));
CREATE TABLE CODE_Department (Value TEXT(10) PRIMARY KEY, Name TEXT(50), Memo TEXT(255));
CREATE TABLE CODE_SignetType (BH TEXT(6) PRIMARY KEY, MC TEXT(50), SM TEXT(255));
CREATE TABLE CODE_Custodian (BH TEXT(6) PRIMARY KEY, MC TEXT(50), SM TEXT(255));
CREATE TABLE CODE_Section (BH TEXT(6) PRIMARY KEY, MC TEXT(50), SM TEXT(255));
CREATE TABLE CODE_User (BH TEXT(6) PRIMARY KEY, MC TEXT(50), SM TEXT(255));
CREATE TABLE Telphone (Area_Id TEXT(10), Telphone TEXT(30));
CREATE TABLE DisposableHistory (
  SignetId TEXT(13), SignetContent TEXT(80), SignetTypeName TEXT(30), SignetSpecification TEXT(30),
  DepartmentName TEXT(30), BillTypeName TEXT(255), DueTime TEXT(10), Comment TEXT(50), CreateTime DATETIME);
CREATE TABLE Signet_Use (
  UsedId TEXT(32) PRIMARY KEY, SealDate DATETIME, SignetId TEXT(13), SignetContent TEXT(200), SignetType TEXT(6),
  SendToUnits TEXT(255), SealReason TEXT(255), SealNumber INTEGER, UseSection TEXT(6), SignetCustodian TEXT(6),
  SignetUser TEXT(6));
CREATE TABLE Signet_Annex (
  UsedId TEXT(32), FileName TEXT(255), Extension TEXT(255), CreateDate DATETIME, [Size] TEXT(10),
  PRIMARY KEY (UsedId, FileName));
