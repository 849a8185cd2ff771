-- MedicalFiles.sql in the form of the stand-in engine (SQLite, stubs/FileStoreSql), for this
-- machine without SQL Server. The start runs it when Database:Provider is Sqlite. CenterId is a Guid,
-- which the SQLite client keeps as its 16 bytes.
CREATE TABLE IF NOT EXISTS MedicalFiles
(
    [Id]         INTEGER PRIMARY KEY AUTOINCREMENT,
    [File]       BLOB    NOT NULL,
    [Type]       TEXT    NULL,
    [Name]       TEXT    NULL,
    [ClinicId]   INTEGER NULL,
    [OfficeId]   INTEGER NULL,
    [CenterId]   BLOB    NOT NULL,
    [CreateDate] TEXT    NOT NULL
);
