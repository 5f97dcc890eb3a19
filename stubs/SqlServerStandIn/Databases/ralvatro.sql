-- Stand-in for the login and company database (ralvatro) SolveDex reads: the users, each user's companies
-- and each company's program settings, with a few sample rows. SQLite SQL; batches end at GO.
CREATE TABLE a_webcrm_user (
    GP NVARCHAR(20) NOT NULL,
    ID NVARCHAR(50) NOT NULL PRIMARY KEY,
    PW NVARCHAR(50) NOT NULL,
    NAME NVARCHAR(50),
    GPNAME NVARCHAR(50)
);
CREATE TABLE A_WEBCRM_CLIST (
    GP NVARCHAR(20) NOT NULL,
    ID NVARCHAR(50) NOT NULL,
    CID NVARCHAR(20) NOT NULL,
    DNAME NVARCHAR(50),
    DID NVARCHAR(50),
    DPW NVARCHAR(50),
    PNO NVARCHAR(20),
    RPORT NVARCHAR(10),
    PRIMARY KEY (GP, ID, CID)
);
CREATE TABLE companyinfo (
    CID NVARCHAR(20) NOT NULL PRIMARY KEY,
    CNAME NVARCHAR(100),
    RemoteIP NVARCHAR(100)
);
CREATE TABLE companypg (
    CID NVARCHAR(20) NOT NULL,
    CIDPGNAME NVARCHAR(50) NOT NULL,
    DBNAME NVARCHAR(50),
    DBPORT NVARCHAR(10),
    DBID NVARCHAR(50),
    DBPW NVARCHAR(50),
    RUNPG NVARCHAR(100),
    RUNFOLDER NVARCHAR(260),
    PGVER NVARCHAR(20),
    LOGINEXE NVARCHAR(100),
    FTP_PORT NVARCHAR(10),
    FTP_ID NVARCHAR(50),
    FTP_PW NVARCHAR(50),
    FTP_FOLDER NVARCHAR(100),
    HTTP_PORT NVARCHAR(10),
    HTTP_ID NVARCHAR(50),
    HTTP_PW NVARCHAR(50),
    HTTP_FOLDER NVARCHAR(100),
    PRIMARY KEY (CID, CIDPGNAME)
);
CREATE VIEW view_CompanyInfo AS
    SELECT c.CID, c.CNAME, c.RemoteIP, p.CIDPGNAME, p.DBNAME, p.DBPORT, p.DBID, p.DBPW, p.RUNPG, p.RUNFOLDER,
           p.PGVER, p.LOGINEXE, p.FTP_PORT, p.FTP_ID, p.FTP_PW, p.FTP_FOLDER, p.HTTP_PORT, p.HTTP_ID, p.HTTP_PW,
           p.HTTP_FOLDER
    FROM companyinfo AS c JOIN companypg AS p ON p.CID = c.CID;
GO
INSERT INTO a_webcrm_user VALUES ('ADMIN', 'admin', 'admin1234', '관리자', '관리자');
INSERT INTO a_webcrm_user VALUES ('USER', 'user01', 'user1234', '사용자', '일반');
INSERT INTO A_WEBCRM_CLIST VALUES ('ADMIN', 'admin', 'C001', 'TradeNet', 'tradenet', 'YOUR_DB_PASSWORD', '1', '14330');
INSERT INTO A_WEBCRM_CLIST VALUES ('USER', 'user01', 'C001', 'TradeNet', 'tradenet', 'YOUR_DB_PASSWORD', '1', '14330');
INSERT INTO companyinfo VALUES ('C001', '샘플상사', '127.0.0.1');
INSERT INTO companypg VALUES ('C001', 'TRADENET', 'TradeNet', '14330', 'tradenet', 'YOUR_DB_PASSWORD', 'TRADENET.EXE',
    'TradeNet', '1.0.0', 'TRADENET.EXE', '21', 'tradenet', 'YOUR_FTP_PASSWORD', 'upload', '7878', '', '', 'common/DownLoad');
GO
