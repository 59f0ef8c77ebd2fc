CREATE TABLE Manager (mg_sid int PRIMARY KEY, mg_name nvarchar(50));
CREATE TABLE humExcuseCls (ExcuseClsID int PRIMARY KEY, ExcuseClsName nvarchar(50));
CREATE TABLE PerExcuse (ExcuseDate datetime, PersonID nvarchar(20), mg_sid int, ExcuseClsID int,
    BeginDate nvarchar(10), BeginTime nvarchar(5), EndDate nvarchar(10), EndTime nvarchar(5), fc_save int);
