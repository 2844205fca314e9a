-- BEMS database schema, in SQL that both SQL Server and SQLite take.
-- The program reads BemsMonitoringPointConfig and TB_POINT by column position: keep this order.
CREATE TABLE BemsMonitoringPointConfig (
    SiteId int NOT NULL,
    FacilityTypeId int NOT NULL,
    FacilityCode int NOT NULL,
    PropertyId int NOT NULL,
    IcosAuto bit NOT NULL,
    ModbusAuto bit NOT NULL,
    Description nvarchar(100),
    TagName nvarchar(100) NOT NULL,
    ModbusTcpAuto bit NOT NULL,
    StatisticType int NOT NULL -- 1 average, 2 sum, 3 running total, 4 on-time, 5 sum 2, 6 on/off, 7 none
);

CREATE TABLE TB_POINT (
    Channel int NOT NULL,
    Controller int NOT NULL,
    Point int NOT NULL,
    DataType int NOT NULL,
    TagName nvarchar(100) NOT NULL
);

CREATE TABLE BemsMonitoringPointHistory15min (
    SiteId int NOT NULL,
    FacilityTypeId int NOT NULL,
    FacilityCode int NOT NULL,
    PropertyId int NOT NULL,
    CreatedDateTime datetime NOT NULL,
    CurrentValue float
);

CREATE TABLE BemsMonitoringPointHistory15minRawData (
    SiteId int NOT NULL,
    FacilityTypeId int NOT NULL,
    FacilityCode int NOT NULL,
    PropertyId int NOT NULL,
    CreatedDateTime datetime NOT NULL,
    CurrentValue float
);

CREATE TABLE BemsMonitoringPointHistoryHourly (
    SiteId int NOT NULL,
    FacilityTypeId int NOT NULL,
    FacilityCode int NOT NULL,
    PropertyId int NOT NULL,
    CreatedDateTime datetime NOT NULL,
    CurrentValue float
);

CREATE TABLE BemsMonitoringPointHistoryDaily (
    SiteId int NOT NULL,
    FacilityTypeId int NOT NULL,
    FacilityCode int NOT NULL,
    PropertyId int NOT NULL,
    CreatedDateTime datetime NOT NULL,
    DailyValue float,
    MaxValue float,
    MinValue float
);

CREATE TABLE BemsControlGroup (
    GroupId int NOT NULL,
    GroupName nvarchar(100)
);

CREATE TABLE BemsControlGroupHistory (
    GroupId int NOT NULL,
    ExtendID int,
    ScheduleDateTime datetime NOT NULL,
    ControlValue float,
    WriteServiceName nvarchar(50),
    ActionDateTime datetime
);

CREATE TABLE BemsControlPointHistory (
    SiteId int NOT NULL,
    FacilityTypeId int NOT NULL,
    FacilityCode int NOT NULL,
    PropertyId int NOT NULL,
    CreateDateTime datetime NOT NULL,
    ControlValue float,
    WriteServiceName nvarchar(50),
    ActionDateTime datetime
);
