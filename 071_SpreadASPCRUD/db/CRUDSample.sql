-- The sample database of the CRUD pages (071) for the SQL Server stand-in: employees, the offices they work in and
-- products, with a few rows. The employee columns are those the pages' SELECT/INSERT/UPDATE/DELETE statements name,
-- then the web site shown as a link and the full-time flag shown as a check box. SQLite SQL; batches end at GO.
CREATE TABLE Employees (
    EmployeeID INT NOT NULL PRIMARY KEY,
    EmployeeName NVARCHAR(50),
    Age INT,
    OfficeID INT,
    WebSite NVARCHAR(100),
    FullTime TINYINT
);
CREATE TABLE Offices (
    OfficeID INT NOT NULL PRIMARY KEY,
    OfficeName NVARCHAR(50)
);
CREATE TABLE Products (
    ProductID INT NOT NULL PRIMARY KEY,
    ProductName NVARCHAR(50),
    Price DECIMAL(10, 2)
);
INSERT INTO Offices (OfficeID, OfficeName) VALUES (1, 'Tokyo');
INSERT INTO Offices (OfficeID, OfficeName) VALUES (2, 'Osaka');
INSERT INTO Offices (OfficeID, OfficeName) VALUES (3, 'Sendai');
INSERT INTO Employees (EmployeeID, EmployeeName, Age, OfficeID, WebSite, FullTime) VALUES (1, 'Sato', 34, 1, 'http://127.0.0.1/sato', 1);
INSERT INTO Employees (EmployeeID, EmployeeName, Age, OfficeID, WebSite, FullTime) VALUES (2, 'Suzuki', 28, 2, 'http://127.0.0.1/suzuki', 0);
INSERT INTO Employees (EmployeeID, EmployeeName, Age, OfficeID, WebSite, FullTime) VALUES (3, 'Takahashi', 45, 3, 'http://127.0.0.1/takahashi', 1);
INSERT INTO Products (ProductID, ProductName, Price) VALUES (1, 'Desk', 120.00);
INSERT INTO Products (ProductID, ProductName, Price) VALUES (2, 'Chair', 45.50);
GO
