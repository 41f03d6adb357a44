-- RaldeFen CRM database (Microsoft SQL Server, T-SQL): the tables, the view and the procedure the library uses.
-- Employees, Departments and Roles belong to the wider RaldeFen system; the library only reads them.

CREATE TABLE Accounts (
	AccountID int IDENTITY(1,1) PRIMARY KEY,
	AccountNo nvarchar(50),
	AccountName nvarchar(50),
	AccountTypeID int,
	AccountAddress nvarchar(200),
	AccountTel nvarchar(50),
	AccountFax nvarchar(50),
	AccountPostCode nvarchar(50),
	AccountProvince nvarchar(50),
	AccountCity nvarchar(50),
	AccountInitTime datetime,
	AccountInitBy nvarchar(50),
	IndustryID int,
	CreateTime datetime,
	ObjectID nvarchar(50),
	AccountBank nvarchar(50),
	AccountBankNo nvarchar(50),
	AccountStockNo nvarchar(50),
	AccountTaxNo nvarchar(50),
	AccountTaxName nvarchar(50),
	AccountTaxBank nvarchar(50),
	AccountTaxBankNo nvarchar(50),
	AccountTaxBankTel nvarchar(50),
	AccountTaxBankAddress nvarchar(200),
	AccountHomePage nvarchar(200)
)
GO

CREATE TABLE AccountType (
	AccountTypeID int IDENTITY(1,1) PRIMARY KEY,
	AccountTypeName nvarchar(50)
)
GO

CREATE TABLE Industry (
	IndustryID int IDENTITY(1,1) PRIMARY KEY,
	IndustryName nvarchar(50)
)
GO

CREATE TABLE Contacts (
	ContactID int IDENTITY(1,1) PRIMARY KEY,
	ContactLastName nvarchar(50),
	ContactFirstName nvarchar(50),
	AccountID int,
	ContactPosition nvarchar(50),
	ContactDepartment nvarchar(50),
	ContactSex nvarchar(50),
	ContactTel nvarchar(50),
	ContactMobile nvarchar(50),
	ContactEmail nvarchar(50),
	ContactFax nvarchar(50),
	ContactAddress nvarchar(200),
	ContactInitTime datetime,
	CreateTime datetime,
	ObjectID nvarchar(50)
)
GO

CREATE TABLE Activities (
	ActivityID int IDENTITY(1,1) PRIMARY KEY,
	ActivityTitle nvarchar(50),
	OpportunityID int,
	ActivityStateID int,
	ActivityDeadline datetime,
	ActivityTimeBegin datetime,
	ActivityTimeEnd datetime,
	ActivityTypeID int,
	ActivityEmployeeID int,
	ActivityLocation nvarchar(200),
	ActivityBudget float,
	ActivityMemo nvarchar(200),
	CreateTime datetime,
	ObjectID nvarchar(50),
	AccountID int
)
GO

CREATE TABLE ActivityContact (
	ActivityID int,
	ContactID int,
	PRIMARY KEY (ActivityID, ContactID)
)
GO

CREATE TABLE ActivityState (
	ActivityStateID int IDENTITY(1,1) PRIMARY KEY,
	ActivityStateName nvarchar(50)
)
GO

CREATE TABLE ActivityType (
	ActivityTypeID int IDENTITY(1,1) PRIMARY KEY,
	ActivityTypeName nvarchar(50)
)
GO

CREATE TABLE Costs (
	CostID int IDENTITY(1,1) PRIMARY KEY,
	ActivityID int,
	CostTypeID int,
	CostDate datetime,
	CostAmount float,
	CostMemo nvarchar(200),
	CostInitBy nvarchar(50),
	CostInitTime datetime,
	CostApprovedBy nvarchar(50),
	CostApprovedTime datetime,
	CreateTime datetime
)
GO

CREATE TABLE CostType (
	CostTypeID int IDENTITY(1,1) PRIMARY KEY,
	CostTypeName nvarchar(50)
)
GO

CREATE TABLE Opportunities (
	OpportunityID int IDENTITY(1,1) PRIMARY KEY,
	OpportunityTitle nvarchar(50),
	AccountID int,
	OpportunityTypeID int,
	OpportunityBegin datetime,
	OpportunityFinishDateEstimated datetime,
	OpportunityFinishDate datetime,
	OpportunityAmount float,
	OpportunityStateID int,
	OpportunityNextStep nvarchar(200),
	OpportunityRateIDMax int,
	OpportunityRateIDCurrent int,
	EmployeeID int,
	CreateTime datetime,
	ObjectID nvarchar(50)
)
GO

CREATE TABLE OpportunityContact (
	OpportunityID int,
	ContactID int,
	PRIMARY KEY (OpportunityID, ContactID)
)
GO

CREATE TABLE OpportunityRate (
	OpportunityRateID int IDENTITY(1,1) PRIMARY KEY,
	OpportunityRateName nvarchar(50)
)
GO

CREATE TABLE OpportunityState (
	OpportunityStateID int IDENTITY(1,1) PRIMARY KEY,
	OpportunityStateName nvarchar(50)
)
GO

CREATE TABLE OpportunityType (
	OpportunityTypeID int IDENTITY(1,1) PRIMARY KEY,
	OpportunityTypeName nvarchar(50)
)
GO

CREATE TABLE Orders (
	OrderID int IDENTITY(1,1) PRIMARY KEY,
	OrderNo nvarchar(50),
	OrderTitle nvarchar(50),
	AccountID int,
	OpportunityID int,
	ContactID int,
	OrderAmount float,
	OrderSignDate datetime,
	OrderFinishDateEstimate datetime,
	OrderFinishDate datetime,
	OrderStatusID int,
	EmployeeID int,
	CreateTime datetime,
	ProductID int,
	ObjectID nvarchar(50)
)
GO

CREATE TABLE OrderStatus (
	OrderStatusID int IDENTITY(1,1) PRIMARY KEY,
	OrderStatusName nvarchar(50)
)
GO

CREATE TABLE OrderPayment (
	OrderPaymentID int IDENTITY(1,1) PRIMARY KEY,
	OrderID int,
	OrderPaymentNo int,
	OrderPaymentAmount float,
	OrderPaymentNote nvarchar(200),
	OrderPaymentState int,
	OrderPaymentDate datetime,
	CreateTime datetime
)
GO

CREATE TABLE Products (
	ProductID int IDENTITY(1,1) PRIMARY KEY,
	ProductCode nvarchar(50),
	ProductName nvarchar(50),
	ProductTypeID int,
	ProductPrice float,
	ProductUnit nvarchar(50),
	ProductDescr nvarchar(200),
	CreateTime datetime,
	OrderID int
)
GO

CREATE TABLE ProductType (
	ProductTypeID int IDENTITY(1,1) PRIMARY KEY,
	ProductTypeName nvarchar(50)
)
GO

CREATE TABLE Receivables (
	ReceivableID int PRIMARY KEY,
	OrderID int,
	ReceivableAmount float,
	ReceivableBeginTime datetime,
	ReceivableFinishTimeEstimated datetime,
	ReceivableDeadline datetime,
	ReceivableFinished int,
	ReceivableFinishAmount float,
	ReceivableFinishTime datetime,
	EmployeeID int,
	CreateTime datetime
)
GO

CREATE TABLE CrmTasks (
	TaskID int IDENTITY(1,1) PRIMARY KEY,
	TaskTitle nvarchar(50),
	OpportunityID int,
	TaskDeadline datetime,
	TaskMemo nvarchar(200),
	EmployeeID int,
	TaskState int,
	TaskBegin datetime,
	TaskEnd datetime,
	CreateTime datetime
)
GO

CREATE TABLE TaskState (
	TaskStateID int IDENTITY(1,1) PRIMARY KEY,
	TaskStateName nvarchar(50)
)
GO

CREATE TABLE CRM_Group (
	GroupID int IDENTITY(1,1) PRIMARY KEY,
	Name nvarchar(50),
	ParentID int,
	Creator nvarchar(50),
	ObjectID nvarchar(50)
)
GO

CREATE TABLE CRM_GroupAccounts (
	GroupID int,
	AccountID int,
	RootID int,
	PRIMARY KEY (GroupID, AccountID)
)
GO

CREATE TABLE CRM_GroupShare (
	ShareID int IDENTITY(1,1) PRIMARY KEY,
	GroupID int,
	Creator nvarchar(50),
	ShareEmplID nvarchar(50)
)
GO

CREATE TABLE AccountFavorite (
	FavoriteID int IDENTITY(1,1) PRIMARY KEY,
	AccountID int,
	EmplID nvarchar(50)
)
GO

CREATE TABLE CRM_Recent (
	RecID int IDENTITY(1,1) PRIMARY KEY,
	EmplID nvarchar(50),
	TheID int,
	AccessTime datetime,
	Type nvarchar(50)
)
GO

CREATE TABLE Permissions (
	ObjectID nvarchar(50),
	SecurityID nvarchar(50),
	UserRight int
)
GO

CREATE TABLE Employees (
	EmplID nvarchar(50) PRIMARY KEY,
	EmplNameL nvarchar(50),
	EmplNameF nvarchar(50),
	SecurityID nvarchar(50),
	ManagerID nvarchar(50)
)
GO

CREATE TABLE Departments (
	DeptID nvarchar(50) PRIMARY KEY,
	DeptName nvarchar(50),
	SecurityID nvarchar(50)
)
GO

CREATE TABLE Roles (
	RoleID nvarchar(50) PRIMARY KEY,
	RoleName nvarchar(50),
	SecurityID nvarchar(50)
)
GO

-- days since each opportunity's latest activity, for the opportunities that have no order
CREATE VIEW OpportunityLastActivity_noOrder AS
SELECT o.OpportunityID, o.OpportunityStateID, DATEDIFF(day, MAX(a.ActivityTimeBegin), GETDATE()) AS LastActivityDays
FROM Opportunities o LEFT JOIN Activities a ON a.OpportunityID = o.OpportunityID
WHERE o.OpportunityID NOT IN (SELECT OpportunityID FROM Orders WHERE OpportunityID IS NOT NULL)
GROUP BY o.OpportunityID, o.OpportunityStateID
GO

-- the security ID of an employee
CREATE PROCEDURE CRM_GetSecurityIDByEmplID
	@EmplID nvarchar(50)
AS
SELECT SecurityID FROM Employees WHERE EmplID = @EmplID
GO
