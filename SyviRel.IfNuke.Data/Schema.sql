-- The portal's database for SQL Server: tables, procedures, and the rows that the start needs.
-- EntityHelper<T> calls <table>_Select (by @Id, or by column criteria a page at a time, with the
-- output @TotalRecord), <table>_Save (output @ReturnValue: the row's id) and <table>_Delete.

CREATE TABLE core_HostSetting (
    Name nvarchar(50) NOT NULL PRIMARY KEY,
    Value nvarchar(256) NULL
)
GO
CREATE TABLE core_Portal (
    Id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Name nvarchar(100) NULL,
    HomeTabId int NULL
)
GO
CREATE TABLE core_Tab (
    Id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    PortalId int NULL,
    ParentId int NULL,
    Name nvarchar(50) NULL,
    Layout nvarchar(50) NULL,
    ContainerSrc nvarchar(256) NULL,
    IsVisible bit NOT NULL DEFAULT 1,
    DisplayOrder int NULL
)
GO
CREATE TABLE core_TabModule (
    Id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    TabId int NULL,
    PaneName nvarchar(50) NULL,
    DisplayOrder int NULL,
    Title nvarchar(100) NULL,
    FileSrc nvarchar(256) NULL,
    Alignment nvarchar(50) NULL,
    ContainerSrc nvarchar(256) NULL,
    IsDisplayContainer bit NOT NULL DEFAULT 1
)
GO
CREATE TABLE core_TabModulePermission (
    Id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    TabModuleId int NOT NULL
)
GO
CREATE TABLE core_TabPermission (
    Id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    TabId int NOT NULL
)
GO
CREATE TABLE core_User (
    Id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Password nvarchar(50) NULL
)
GO
CREATE TABLE core_HtmlText (
    Id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    ModuleInstanceId int NULL,
    Title nvarchar(100) NULL,
    Content ntext NULL
)
GO
CREATE TABLE pre_Album (
    Id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    UserId int NULL,
    Name nvarchar(100) NULL,
    CoverId int NULL
)
GO
CREATE TABLE pre_Photo (
    Id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    AlbumId int NULL,
    ViewCount int NULL
)
GO
CREATE TABLE pre_Article (
    Id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    ReadCount int NULL
)
GO
CREATE TABLE pre_Comment (
    Id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    ApplicationKey nvarchar(50) NULL,
    ParentId int NULL
)
GO

CREATE PROCEDURE core_Tab_Select
    @Id int = NULL,
    @PortalId int = NULL,
    @Name nvarchar(50) = NULL,
    @IsVisible int = NULL,
    @PageIndex int = 1,
    @PageSize int = 10,
    @TotalRecord int = NULL OUTPUT
AS
SELECT @TotalRecord = COUNT(Id) FROM core_Tab
WHERE (@Id IS NULL OR Id = @Id) AND (@PortalId IS NULL OR PortalId = @PortalId)
    AND (@Name IS NULL OR CHARINDEX(@Name, Name) > 0) AND (@IsVisible IS NULL OR @IsVisible = -1 OR IsVisible = @IsVisible);
SELECT * FROM (
    SELECT ROW_NUMBER() OVER (ORDER BY Id) AS RowNumber, * FROM core_Tab
    WHERE (@Id IS NULL OR Id = @Id) AND (@PortalId IS NULL OR PortalId = @PortalId)
        AND (@Name IS NULL OR CHARINDEX(@Name, Name) > 0) AND (@IsVisible IS NULL OR @IsVisible = -1 OR IsVisible = @IsVisible)
) AS Page
WHERE RowNumber > (@PageIndex - 1) * @PageSize AND RowNumber <= @PageIndex * @PageSize;
GO
CREATE PROCEDURE core_Tab_Save
    @ReturnValue int OUTPUT,
    @Id int = NULL,
    @PortalId int = NULL,
    @ParentId int = NULL,
    @Name nvarchar(50) = NULL,
    @Layout nvarchar(50) = NULL,
    @ContainerSrc nvarchar(256) = NULL,
    @IsVisible bit = 1,
    @DisplayOrder int = NULL
AS
INSERT INTO core_Tab (PortalId, ParentId, Name, Layout, ContainerSrc, IsVisible, DisplayOrder)
    SELECT @PortalId, @ParentId, @Name, @Layout, @ContainerSrc, @IsVisible, @DisplayOrder WHERE @Id IS NULL;
UPDATE core_Tab SET PortalId = @PortalId, ParentId = @ParentId, Name = @Name, Layout = @Layout,
    ContainerSrc = @ContainerSrc, IsVisible = @IsVisible, DisplayOrder = @DisplayOrder
WHERE Id = @Id;
SELECT @ReturnValue = ISNULL(@Id, SCOPE_IDENTITY());
GO
CREATE PROCEDURE core_Tab_Delete
    @Id int
AS
DELETE FROM core_Tab WHERE Id = @Id;
GO
CREATE PROCEDURE core_SelectNormalRootTabs
    @PortalID int,
    @IsVisible bit
AS
SELECT * FROM core_Tab WHERE PortalId = @PortalID AND IsVisible = @IsVisible AND ParentId IS NULL ORDER BY DisplayOrder;
GO

CREATE PROCEDURE core_TabModule_Select
    @Id int = NULL,
    @TabId int = NULL,
    @Title nvarchar(100) = NULL,
    @PageIndex int = 1,
    @PageSize int = 10,
    @TotalRecord int = NULL OUTPUT
AS
SELECT @TotalRecord = COUNT(Id) FROM core_TabModule
WHERE (@Id IS NULL OR Id = @Id) AND (@TabId IS NULL OR TabId = @TabId) AND (@Title IS NULL OR CHARINDEX(@Title, Title) > 0);
SELECT * FROM (
    SELECT ROW_NUMBER() OVER (ORDER BY Id) AS RowNumber, * FROM core_TabModule
    WHERE (@Id IS NULL OR Id = @Id) AND (@TabId IS NULL OR TabId = @TabId) AND (@Title IS NULL OR CHARINDEX(@Title, Title) > 0)
) AS Page
WHERE RowNumber > (@PageIndex - 1) * @PageSize AND RowNumber <= @PageIndex * @PageSize;
GO
CREATE PROCEDURE core_TabModule_Save
    @ReturnValue int OUTPUT,
    @Id int = NULL,
    @TabId int = NULL,
    @PaneName nvarchar(50) = NULL,
    @DisplayOrder int = NULL,
    @Title nvarchar(100) = NULL,
    @FileSrc nvarchar(256) = NULL,
    @Alignment nvarchar(50) = NULL,
    @ContainerSrc nvarchar(256) = NULL,
    @IsDisplayContainer bit = 1
AS
INSERT INTO core_TabModule (TabId, PaneName, DisplayOrder, Title, FileSrc, Alignment, ContainerSrc, IsDisplayContainer)
    SELECT @TabId, @PaneName, @DisplayOrder, @Title, @FileSrc, @Alignment, @ContainerSrc, @IsDisplayContainer WHERE @Id IS NULL;
UPDATE core_TabModule SET TabId = @TabId, PaneName = @PaneName, DisplayOrder = @DisplayOrder, Title = @Title,
    FileSrc = @FileSrc, Alignment = @Alignment, ContainerSrc = @ContainerSrc, IsDisplayContainer = @IsDisplayContainer
WHERE Id = @Id;
SELECT @ReturnValue = ISNULL(@Id, SCOPE_IDENTITY());
GO
CREATE PROCEDURE core_TabModule_Delete
    @Id int
AS
DELETE FROM core_TabModule WHERE Id = @Id;
GO
CREATE PROCEDURE core_SelectTabModules
    @TabId int,
    @PaneName nvarchar(50),
    @TotalRecord int = NULL OUTPUT
AS
SELECT @TotalRecord = COUNT(Id) FROM core_TabModule WHERE TabId = @TabId AND PaneName = @PaneName;
SELECT * FROM core_TabModule WHERE TabId = @TabId AND PaneName = @PaneName ORDER BY DisplayOrder;
GO

CREATE PROCEDURE core_HtmlText_Select
    @Id int = NULL,
    @ModuleInstanceId int = NULL,
    @Title nvarchar(100) = NULL,
    @PageIndex int = 1,
    @PageSize int = 10,
    @TotalRecord int = NULL OUTPUT
AS
SELECT @TotalRecord = COUNT(Id) FROM core_HtmlText
WHERE (@Id IS NULL OR Id = @Id) AND (@ModuleInstanceId IS NULL OR ModuleInstanceId = @ModuleInstanceId)
    AND (@Title IS NULL OR CHARINDEX(@Title, Title) > 0);
SELECT * FROM (
    SELECT ROW_NUMBER() OVER (ORDER BY Id) AS RowNumber, * FROM core_HtmlText
    WHERE (@Id IS NULL OR Id = @Id) AND (@ModuleInstanceId IS NULL OR ModuleInstanceId = @ModuleInstanceId)
        AND (@Title IS NULL OR CHARINDEX(@Title, Title) > 0)
) AS Page
WHERE RowNumber > (@PageIndex - 1) * @PageSize AND RowNumber <= @PageIndex * @PageSize;
GO
CREATE PROCEDURE core_HtmlText_Save
    @ReturnValue int OUTPUT,
    @Id int = NULL,
    @ModuleInstanceId int = NULL,
    @Title nvarchar(100) = NULL,
    @Content ntext = NULL
AS
INSERT INTO core_HtmlText (ModuleInstanceId, Title, Content)
    SELECT @ModuleInstanceId, @Title, @Content WHERE @Id IS NULL;
UPDATE core_HtmlText SET ModuleInstanceId = @ModuleInstanceId, Title = @Title, Content = @Content
WHERE Id = @Id;
SELECT @ReturnValue = ISNULL(@Id, SCOPE_IDENTITY());
GO
CREATE PROCEDURE core_HtmlText_Delete
    @Id int
AS
DELETE FROM core_HtmlText WHERE Id = @Id;
GO

-- The rows that the start needs: a portal, its home tab and a second tab with another layout, the
-- HTML text module in two panes of the home tab (one without a container) and on the second tab.
INSERT INTO core_HostSetting (Name, Value) VALUES ('PortalId', '1');
INSERT INTO core_HostSetting (Name, Value) VALUES ('ContainerSrc', '');
INSERT INTO core_Portal (Name, HomeTabId) VALUES ('IfNuke', 1);
INSERT INTO core_Tab (PortalId, Name, Layout, IsVisible, DisplayOrder) VALUES (1, 'Home', NULL, 1, 1);
INSERT INTO core_Tab (PortalId, Name, Layout, IsVisible, DisplayOrder) VALUES (1, 'About', '20%:79%:0%', 1, 2);
INSERT INTO core_TabModule (TabId, PaneName, DisplayOrder, Title, FileSrc, IsDisplayContainer)
    VALUES (1, 'ContentPane', 1, 'Texts', 'Modules/HtmlText/HtmlText.ascx', 1);
INSERT INTO core_TabModule (TabId, PaneName, DisplayOrder, Title, FileSrc, IsDisplayContainer)
    VALUES (1, 'LeftPane', 1, 'Side texts', 'Modules/HtmlText/HtmlText.ascx', 0);
INSERT INTO core_TabModule (TabId, PaneName, DisplayOrder, Title, FileSrc, IsDisplayContainer)
    VALUES (2, 'ContentPane', 1, 'About texts', 'Modules/HtmlText/HtmlText.ascx', 1);
INSERT INTO core_HtmlText (ModuleInstanceId, Title, Content) VALUES (1, 'Welcome', '<p>Welcome to the portal.</p>');
INSERT INTO core_HtmlText (ModuleInstanceId, Title, Content) VALUES (3, 'About', '<p>About this portal.</p>');
