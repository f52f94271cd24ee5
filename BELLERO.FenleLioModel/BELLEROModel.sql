-- Tables of BELLEROEntities for SQLite (see BELLEROModel.ssdl). Keys are identity columns.
CREATE TABLE ListSet (
    ListSetId INTEGER PRIMARY KEY AUTOINCREMENT,
    ListSetName NVARCHAR,
    IsEnum_Ind BIT,
    ListSetTypeCode INT REFERENCES ListValue (ListValueId),
    CreatedUserId INT REFERENCES UserProfile (UserId),
    DateCreated DATETIME,
    UpdatedUserId INT REFERENCES UserProfile (UserId),
    DateUpdated DATETIME
);
CREATE TABLE ListValue (
    ListValueId INTEGER PRIMARY KEY AUTOINCREMENT,
    ListValueName NVARCHAR,
    ListSetId INT REFERENCES ListSet (ListSetId),
    ListOrder INT,
    ListValueStatusCode INT REFERENCES ListValue (ListValueId),
    ListValueAlternateName NVARCHAR,
    OriginalId NVARCHAR,
    OtherListSetId INT REFERENCES ListSet (ListSetId),
    OtherListValueId INT REFERENCES ListValue (ListValueId),
    CreatedUserId INT REFERENCES UserProfile (UserId),
    DateCreated DATETIME,
    UpdatedUserId INT REFERENCES UserProfile (UserId),
    DateUpdated DATETIME
);
CREATE TABLE Menu (
    MenuId INTEGER PRIMARY KEY AUTOINCREMENT,
    MenuName NVARCHAR,
    MenuURL NVARCHAR,
    ParentMenuId INT REFERENCES Menu (MenuId),
    ListOrder INT,
    MenuTargetCode INT REFERENCES ListValue (ListValueId),
    MenuLoggedStatusCode INT REFERENCES ListValue (ListValueId),
    IsDivider_Ind BIT,
    IsParentMenu_Ind BIT,
    CreatedUserId INT REFERENCES UserProfile (UserId),
    DateCreated DATETIME,
    UpdatedUserId INT REFERENCES UserProfile (UserId),
    DateUpdated DATETIME
);
CREATE TABLE UserProfile (
    UserId INTEGER PRIMARY KEY AUTOINCREMENT,
    Email NVARCHAR,
    UserPassword BLOB,
    UserName NVARCHAR,
    LastName NVARCHAR,
    FirstName NVARCHAR,
    IsPasswordChangeRequired_Ind BIT,
    IpAddress NVARCHAR,
    LoginFailedCount SMALLINT NOT NULL DEFAULT 0,
    DateLastLogin DATETIME,
    DatePasswordLastChanged DATETIME,
    UserStatusCode INT REFERENCES ListValue (ListValueId),
    OriginalUserId INT,
    CreatedUserId INT REFERENCES UserProfile (UserId),
    DateCreated DATETIME,
    UpdatedUserId INT REFERENCES UserProfile (UserId),
    DateUpdated DATETIME
);
CREATE TABLE MenuUserRole (
    MenuId INT NOT NULL REFERENCES Menu (MenuId),
    ListValueId INT NOT NULL REFERENCES ListValue (ListValueId),
    PRIMARY KEY (MenuId, ListValueId)
);
CREATE TABLE UserProfileUserRole (
    UserId INT NOT NULL REFERENCES UserProfile (UserId),
    ListValueId INT NOT NULL REFERENCES ListValue (ListValueId),
    PRIMARY KEY (UserId, ListValueId)
);
