-- JalneDex: work groups and users. Plain SQL that both MariaDB (MySQL) and SQL Server accept.
CREATE TABLE WorkGroup (
    WorkGroupId nvarchar(50) NOT NULL PRIMARY KEY,
    PWorkGroupId nvarchar(50),
    WorkGroupName nvarchar(100),
    WorkGroupRemark nvarchar(500),
    SortNum int
);

CREATE TABLE UserList (
    UserId nvarchar(50) NOT NULL PRIMARY KEY,
    UserNo nvarchar(50),
    UserPass nvarchar(50),
    UserTName nvarchar(50),
    UserSex int,
    UserAge int,
    UserZW nvarchar(50),
    UserState int,
    UserLevel nvarchar(50),
    UserRemark nvarchar(500),
    UserTel nvarchar(50),
    UserMobile nvarchar(50),
    UserEmail nvarchar(100),
    UserWebSite nvarchar(200),
    UserAddress nvarchar(200),
    UserDetail nvarchar(2000),
    UserIcon nvarchar(50)
);

CREATE TABLE WorkGroupUserList (
    WId nvarchar(50) NOT NULL PRIMARY KEY,
    UserNo nvarchar(50),
    WorkGroupId nvarchar(50)
);

INSERT INTO WorkGroup (WorkGroupId, PWorkGroupId, WorkGroupName, WorkGroupRemark, SortNum) VALUES ('1', '0', 'Root', '', 0);
