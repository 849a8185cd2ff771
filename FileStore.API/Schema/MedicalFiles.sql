-- MedicalFiles: the files FileStore.API stores (SQL Server). The start runs this script; it
-- creates the table only when it is missing. Apply by hand with: sqlcmd -i MedicalFiles.sql
IF OBJECT_ID(N'dbo.MedicalFiles', N'U') IS NULL
CREATE TABLE dbo.MedicalFiles
(
    [Id]         INT IDENTITY (1, 1) NOT NULL CONSTRAINT PK_MedicalFiles PRIMARY KEY,
    [File]       VARBINARY(MAX)      NOT NULL,
    [Type]       NVARCHAR(50)        NULL,
    [Name]       NVARCHAR(500)       NULL,
    [ClinicId]   INT                 NULL,
    [OfficeId]   INT                 NULL,
    [CenterId]   UNIQUEIDENTIFIER    NOT NULL,
    [CreateDate] DATETIME2           NOT NULL
);
