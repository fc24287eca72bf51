-- Stand-in for the practice's billing database on SQL Server (Lytec): the tables and columns
-- that src/LytecSql/CLytecSqlHandler.cs queries, with a little sample data for runs and tests.
-- T-SQL; loaded by stubs/sqlserver/tds_server.py (e.g. billing=stubs/sqlserver/billing.sql).
--
-- Conventions the queries show: a bill is all rows with one [billing] number; an item's charge
-- is its [sub item] 0 row, its payments and adjustments are the rows below it (sub item 1, 2,
-- ...); payments and adjustments are negative in [extended] (the handler reverses the sign of
-- paid totals); [transaction code].type groups the codes (0 charge, 8 adjustment, the others
-- payment types).

CREATE TABLE dbo.[transaction code] (
    code varchar(10) NOT NULL PRIMARY KEY,
    type int NOT NULL
)
GO

CREATE TABLE dbo.[billing detail] (
    [unique id]          int NOT NULL PRIMARY KEY,
    billing              varchar(10) NOT NULL,
    item                 int NOT NULL,
    [sub item]           int NOT NULL,
    [transaction code]   varchar(10) NOT NULL,
    [CPT code]           varchar(10) NULL,
    [service date 1]     datetime NULL,
    Charge               money NOT NULL DEFAULT 0,
    extended             money NOT NULL,
    [print detail]       bit NOT NULL DEFAULT 1
)
GO

CREATE TABLE dbo.[Remittance Tracking - Transaction] (
    [Claim Number]  varchar(10) NOT NULL,
    [Entry Number]  int NOT NULL,
    [Group Code]    varchar(2) NOT NULL,
    [Reason Code 1] varchar(5) NULL, [Amount 1] money NULL,
    [Reason Code 2] varchar(5) NULL, [Amount 2] money NULL,
    [Reason Code 3] varchar(5) NULL, [Amount 3] money NULL,
    [Reason Code 4] varchar(5) NULL, [Amount 4] money NULL,
    [Reason Code 5] varchar(5) NULL, [Amount 5] money NULL,
    [Reason Code 6] varchar(5) NULL, [Amount 6] money NULL
)
GO

CREATE TABLE dbo.[custom field definition] (
    [field id]   int NOT NULL PRIMARY KEY,
    [table type] int NOT NULL,
    [sort order] int NOT NULL
)
GO

CREATE TABLE dbo.[bill detail custom field] (
    id             int NOT NULL,          -- [billing detail].[unique id]
    [field id]     int NOT NULL,
    [custom field] varchar(40) NULL
)
GO

CREATE TABLE dbo.Address (
    Code   varchar(10) NOT NULL,
    Name   varchar(60) NULL,
    Street varchar(60) NULL,
    City   varchar(40) NULL,
    State  char(2) NULL,
    Zip    varchar(10) NULL
)
GO

INSERT INTO [transaction code] (code, type) VALUES
    ('CHG',   0),                            -- charge
    ('PINS',  2),                            -- primary insurance payment
    ('PINSE', 10),                           -- primary insurance payment, electronic
    ('SINS',  6),                            -- secondary insurance payment
    ('SINSE', 11),                           -- secondary insurance payment, electronic
    ('PAT',   9),                            -- patient payment
    ('PATC',  12),                           -- patient payment, card
    ('ADJ',   8),                            -- adjustment: type 8, and the code GETADJ looks for
    ('WO',    8);                            -- write-off: type 8 under another code
GO

-- Bill 1001: two printed charges with payments of every kind, adjustments, a claim-level
-- payment and a charge that is not printed.
INSERT INTO [billing detail] ([unique id], billing, item, [sub item], [transaction code], [CPT code], [service date 1], Charge, extended, [print detail]) VALUES
    (1,  '1001', 1, 0, 'CHG',   '99213', '2023-03-01', 100.00, 100.00, 1),  -- charge 100
    (2,  '1001', 1, 1, 'PINS',  NULL,    '2023-04-10', 0, -60.00, 1),       -- primary (type 2)
    (3,  '1001', 1, 2, 'ADJ',   NULL,    '2023-04-10', 0, -20.00, 1),       -- adjustment (type 8): line allowed 80
    (4,  '1001', 1, 3, 'SINS',  NULL,    '2023-05-02', 0, -10.00, 1),       -- secondary (type 6)
    (5,  '1001', 2, 0, 'CHG',   '85025', '2023-03-05', 50.00, 50.00, 1),    -- charge 50
    (6,  '1001', 2, 1, 'PINSE', NULL,    '2023-04-12', 0, -30.00, 1),       -- primary electronic (type 10)
    (7,  '1001', 2, 2, 'PAT',   NULL,    '2023-05-20', 0, -5.00, 1),        -- patient (type 9)
    (8,  '1001', 2, 3, 'WO',    NULL,    '2023-05-20', 0, -5.00, 1),        -- write-off (type 8, not ADJ)
    (9,  '1001', 3, 0, 'PINS',  NULL,    '2023-04-15', 0, -7.50, 1),        -- claim-level payment (sub item 0)
    (10, '1001', 4, 0, 'CHG',   '99999', '2023-03-01', 25.00, 25.00, 0),    -- charge not printed: never counted
    (11, '1001', 4, 1, 'PINS',  NULL,    '2023-04-10', 0, -25.00, 1);       -- paid on the unprinted charge
GO

-- Bill 1002: a charge and a .01 charge (SKIP01CHARGE leaves it out, JUST01CHARGE takes only it).
INSERT INTO [billing detail] ([unique id], billing, item, [sub item], [transaction code], [CPT code], [service date 1], Charge, extended, [print detail]) VALUES
    (20, '1002', 1, 0, 'CHG',   '99214', '2023-06-01', 80.00, 80.00, 1),
    (21, '1002', 1, 1, 'PINSE', NULL,    '2023-06-20', 0, -64.00, 1),
    (22, '1002', 1, 2, 'ADJ',   NULL,    '2023-06-20', 0, -16.00, 1),
    (23, '1002', 2, 0, 'CHG',   '99000', '2023-06-01', 0.01, 0.01, 1),      -- the .01 charge
    (24, '1002', 2, 1, 'PINSE', NULL,    '2023-06-21', 0, -0.01, 1);
GO

-- Bill 1003: every printed charge carries custom field 2 (table type 5, sort order 2), so the
-- paid total is the sum of those custom fields instead of the payment rows.
INSERT INTO [billing detail] ([unique id], billing, item, [sub item], [transaction code], [CPT code], [service date 1], Charge, extended, [print detail]) VALUES
    (30, '1003', 1, 0, 'CHG',  '99203', '2023-07-03', 120.00, 120.00, 1),
    (31, '1003', 1, 1, 'PINS', NULL,    '2023-07-30', 0, -70.00, 1),
    (32, '1003', 2, 0, 'CHG',  '81002', '2023-07-03', 30.00, 30.00, 1),
    (33, '1003', 2, 1, 'PINS', NULL,    '2023-07-30', 0, -20.00, 1);
GO

INSERT INTO [custom field definition] ([field id], [table type], [sort order]) VALUES
    (1, 5, 1),                               -- detail field, sort order 1: not the paid field
    (2, 5, 2),                               -- detail field, sort order 2: the paid amount the queries sum
    (3, 3, 2);                               -- sort order 2 of another table type: not counted
GO

-- Custom paid amounts are kept like payments (negative), so the reversed total is positive.
INSERT INTO [bill detail custom field] (id, [field id], [custom field]) VALUES
    (30, 2, '-75.25'),
    (32, 2, '-20'),
    (30, 1, 'yes'),
    (31, 3, '99'),
    (1,  1, 'yes');                          -- bill 1001 has no field 2: paid from payment rows
GO

INSERT INTO [Remittance Tracking - Transaction] ([Claim Number], [Entry Number], [Group Code],
        [Reason Code 1], [Amount 1], [Reason Code 2], [Amount 2], [Reason Code 3], [Amount 3],
        [Reason Code 4], [Amount 4], [Reason Code 5], [Amount 5], [Reason Code 6], [Amount 6]) VALUES
    -- line 1 of bill 1001: deductible (PR 1) 15 in slot 1 and copay (PR 3) 20 in slot 2
    ('1001', 1, 'PR', '1', 15.00, '3', 20.00, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL),
    -- a second remittance for that line: deductible 25, negative (abs, and max keeps it)
    ('1001', 1, 'PR', '1', -25.00, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL),
    -- contractual (CO) rows are not patient responsibility: never read
    ('1001', 1, 'CO', '1', 40.00, '45', 20.00, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL),
    -- line 2 of bill 1001: PR with reason 2 only (no deductible, no copay: 0)
    ('1001', 5, 'PR', '2', 5.00, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL),
    -- line 1 of bill 1002: copay in slot 6, deductible 999999.99 (the "no amount" marker)
    ('1002', 20, 'PR', '1', 999999.99, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, '3', 12.50);
GO

INSERT INTO dbo.Address (Code, Name, Street, City, State, Zip) VALUES
    ('MAIN', 'Sample Family Practice', '100 Main Street', 'Springfield', 'IL', '62701'),
    ('ANNEX', 'Sample Family Practice Annex', '12 Elm Street', 'Springfield', 'IL', '62702');
GO
