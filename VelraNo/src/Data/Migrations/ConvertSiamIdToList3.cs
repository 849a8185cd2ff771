/*
 * Changes the SQL Server schema through EF Core. Up adds columns to a range of existing tables,
 * lets one column on EducationalAssistances01 hold NULL, and creates the EducationalAssistance02s
 * table with three indexes. Down reverses these steps in the opposite order: it drops the new
 * table first, then the added columns, and restores the NOT NULL rule last. The migrations tool
 * runs Up when the migration is applied and Down when it is rolled back past this point. Rolling
 * back deletes any data written to the added columns or the new table.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Data.Migrations
{
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20241019153828_ConvertSiamIdToList3")]
    /// <inheritdoc />
    public partial class ConvertSiamIdToList3 : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Each added string column is nullable, so SQL Server can add it to a table that
            // already has rows without needing a default. Existing rows read back NULL here, so
            // the mapped properties must accept null.
            migrationBuilder.AddColumn<string>(
                name: "MeterSize",
                table: "SimCards",
                type: "nvarchar(max)",
                nullable: true);

            // NationalIdUrl is added to most tables in this migration, one call per table. Down
            // drops each copy with its own call, so adding or removing a table means editing both
            // methods to keep them matched.
            migrationBuilder.AddColumn<string>(
                name: "NationalIdUrl",
                table: "SimCards",
                type: "nvarchar(max)",
                nullable: true);

            // GroupId is plain nvarchar(max) with no foreign key or index. The database does not
            // check its values against any other table, and a lookup on it scans the table.
            migrationBuilder.AddColumn<string>(
                name: "GroupId",
                table: "ServiceTracking01",
                type: "nvarchar(max)",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "MeterSize",
                table: "ServiceTracking01",
                type: "nvarchar(max)",
                nullable: true);

            // Unlike the string columns, this int column is NOT NULL, so it needs defaultValue 0.
            // SQL Server writes 0 into every existing row when the column is added. A NOT NULL
            // column without a default cannot be added to a table that already has rows.
            migrationBuilder.AddColumn<int>(
                name: "MilitaryTrainingCardMobilization",
                table: "ServiceTracking01",
                type: "int",
                nullable: false,
                defaultValue: 0);

            migrationBuilder.AddColumn<string>(
                name: "NationalIdUrl",
                table: "ServiceTracking01",
                type: "nvarchar(max)",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "OfficeServiceSubscription",
                table: "ServiceTracking01",
                type: "nvarchar(max)",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "StudentGroupForm",
                table: "ServiceTracking01",
                type: "nvarchar(max)",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "SummaryPageUrl",
                table: "ServiceTracking01",
                type: "nvarchar(max)",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "KarmandUrl",
                table: "ReligiousBooklets",
                type: "nvarchar(max)",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "NationalIdUrl",
                table: "ReligiousBooklets",
                type: "nvarchar(max)",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "NationalIdUrl",
                table: "Recycleds",
                type: "nvarchar(max)",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "NationalIdUrl",
                table: "PowerCuts",
                type: "nvarchar(max)",
                nullable: true);

            // Column names here must match what the entity configuration maps to, spelled exactly
            // as written. A mismatch makes queries on that property fail at runtime.
            migrationBuilder.AddColumn<string>(
                name: "MilitaryTrainingCardUrl",
                table: "NormalBooklets",
                type: "nvarchar(max)",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "NationalIdUrl",
                table: "NormalBooklets",
                type: "nvarchar(max)",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "NationalIdUrl",
                table: "Maps",
                type: "nvarchar(max)",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "NationalIdUrl",
                table: "EmploymentHelps",
                type: "nvarchar(max)",
                nullable: true);

            // This name is kept character for character as the model maps it. Down refers to it by
            // the same spelling.
            migrationBuilder.AddColumn<string>(
                name: "ConvictionGeneralClearanceTust",
                table: "EducationalAssistances",
                type: "nvarchar(max)",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "ExaminationEvaluationPage",
                table: "EducationalAssistances",
                type: "nvarchar(max)",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "ExamineGeneralProgressPage12",
                table: "EducationalAssistances",
                type: "nvarchar(max)",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "FormFillingEducationalAssistance",
                table: "EducationalAssistances",
                type: "nvarchar(max)",
                nullable: true);

            // This is a second GroupId, on EducationalAssistances. Like the one on
            // ServiceTracking01, it is free-form text with nothing linking the two.
            migrationBuilder.AddColumn<string>(
                name: "GroupId",
                table: "EducationalAssistances",
                type: "nvarchar(max)",
                nullable: true);

            // This follows the same pattern as the int column above: bit, NOT NULL, default false.
            // Every EducationalAssistances row that already exists starts with IsFullTime false.
            migrationBuilder.AddColumn<bool>(
                name: "IsFullTime",
                table: "EducationalAssistances",
                type: "bit",
                nullable: false,
                defaultValue: false);

            migrationBuilder.AddColumn<string>(
                name: "MeterSize",
                table: "EducationalAssistances",
                type: "nvarchar(max)",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "NationalIdUrl",
                table: "EducationalAssistances",
                type: "nvarchar(max)",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "RoleAssignmentLearningPage",
                table: "EducationalAssistances",
                type: "nvarchar(max)",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "StudentCertificationPage",
                table: "EducationalAssistances",
                type: "nvarchar(max)",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "StudentRegistrationPage",
                table: "EducationalAssistances",
                type: "nvarchar(max)",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "SummaryOfProceedings",
                table: "EducationalAssistances",
                type: "nvarchar(max)",
                nullable: true);

            // This call changes only nullability; the type stays nvarchar(max). oldClrType and
            // oldType describe the previous definition so the generator can emit an ALTER COLUMN.
            // Stored values are untouched, and afterwards rows may hold NULL here.
            migrationBuilder.AlterColumn<string>(
                name: "StudenEducationStatus",
                table: "EducationalAssistances01",
                type: "nvarchar(max)",
                nullable: true,
                oldClrType: typeof(string),
                oldType: "nvarchar(max)");

            // This touches a different column from the AlterColumn above, so the order between the
            // two calls does not affect the result.
            migrationBuilder.AddColumn<string>(
                name: "NationalIdUrl",
                table: "EducationalAssistances01",
                type: "nvarchar(max)",
                nullable: true);

            // Creates the new table with an identity key and three required string columns. None
            // of the three strings is part of the key.
            migrationBuilder.CreateTable(
                name: "EducationalAssistance02s",
                columns: table => new
                {
                    Id = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    Sender = table.Column<string>(type: "nvarchar(450)", nullable: false),
                    UserType = table.Column<string>(type: "nvarchar(450)", nullable: false),
                    TrakingNumber = table.Column<string>(type: "nvarchar(450)", nullable: false)
                },
                constraints: table =>
                {
                    // The key is the identity Id with seed 1 and increment 1. SQL Server assigns
                    // 1, then 2, and so on; values are not reused, so gaps can appear.
                    table.PrimaryKey("PK_EducationalAssistance02s", x => x.Id);
                });

            // Sender, UserType and TrakingNumber are nvarchar(450) rather than nvarchar(max)
            // because they are indexed. SQL Server cannot use nvarchar(max) as an index key, and
            // 450 is the length EF Core uses for indexed strings on SQL Server.
            migrationBuilder.CreateIndex(
                name: "IX_EducationalAssistance02s_Sender",
                table: "EducationalAssistance02s",
                column: "Sender");

            // This index is unique. Inserting or updating a row to a TrakingNumber already present
            // fails with a constraint violation, which callers must handle or check for
            // beforehand. The column is NOT NULL, so duplicate NULLs cannot arise.
            migrationBuilder.CreateIndex(
                name: "IX_EducationalAssistance02s_TrakingNumber",
                table: "EducationalAssistance02s",
                column: "TrakingNumber",
                unique: true);

            // This index is non-unique. Many rows may share a UserType; the index only speeds up
            // filters and lookups on it.
            migrationBuilder.CreateIndex(
                name: "IX_EducationalAssistance02s_UserType",
                table: "EducationalAssistance02s",
                column: "UserType");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the table undoes the last steps of Up. Its three indexes go with it, so no
            // DropIndex calls are needed, and all rows in the table are lost.
            migrationBuilder.DropTable(
                name: "EducationalAssistance02s");

            // Each DropColumn pairs with one AddColumn in Up. Data written to the column since Up
            // ran is deleted with it.
            migrationBuilder.DropColumn(
                name: "MeterSize",
                table: "SimCards");

            migrationBuilder.DropColumn(
                name: "NationalIdUrl",
                table: "SimCards");

            migrationBuilder.DropColumn(
                name: "GroupId",
                table: "ServiceTracking01");

            migrationBuilder.DropColumn(
                name: "MeterSize",
                table: "ServiceTracking01");

            // This column carries the default constraint created by defaultValue 0. EF Core's SQL
            // Server generator drops that constraint before the column, because SQL Server refuses
            // to drop a column that still has one.
            migrationBuilder.DropColumn(
                name: "MilitaryTrainingCardMobilization",
                table: "ServiceTracking01");

            migrationBuilder.DropColumn(
                name: "NationalIdUrl",
                table: "ServiceTracking01");

            migrationBuilder.DropColumn(
                name: "OfficeServiceSubscription",
                table: "ServiceTracking01");

            migrationBuilder.DropColumn(
                name: "StudentGroupForm",
                table: "ServiceTracking01");

            migrationBuilder.DropColumn(
                name: "SummaryPageUrl",
                table: "ServiceTracking01");

            migrationBuilder.DropColumn(
                name: "KarmandUrl",
                table: "ReligiousBooklets");

            migrationBuilder.DropColumn(
                name: "NationalIdUrl",
                table: "ReligiousBooklets");

            migrationBuilder.DropColumn(
                name: "NationalIdUrl",
                table: "Recycleds");

            migrationBuilder.DropColumn(
                name: "NationalIdUrl",
                table: "PowerCuts");

            migrationBuilder.DropColumn(
                name: "MilitaryTrainingCardUrl",
                table: "NormalBooklets");

            migrationBuilder.DropColumn(
                name: "NationalIdUrl",
                table: "NormalBooklets");

            migrationBuilder.DropColumn(
                name: "NationalIdUrl",
                table: "Maps");

            migrationBuilder.DropColumn(
                name: "NationalIdUrl",
                table: "EmploymentHelps");

            migrationBuilder.DropColumn(
                name: "ConvictionGeneralClearanceTust",
                table: "EducationalAssistances");

            migrationBuilder.DropColumn(
                name: "ExaminationEvaluationPage",
                table: "EducationalAssistances");

            migrationBuilder.DropColumn(
                name: "ExamineGeneralProgressPage12",
                table: "EducationalAssistances");

            migrationBuilder.DropColumn(
                name: "FormFillingEducationalAssistance",
                table: "EducationalAssistances");

            migrationBuilder.DropColumn(
                name: "GroupId",
                table: "EducationalAssistances");

            // IsFullTime also has a default constraint, from defaultValue false, and it is removed
            // the same way before the column is dropped.
            migrationBuilder.DropColumn(
                name: "IsFullTime",
                table: "EducationalAssistances");

            migrationBuilder.DropColumn(
                name: "MeterSize",
                table: "EducationalAssistances");

            migrationBuilder.DropColumn(
                name: "NationalIdUrl",
                table: "EducationalAssistances");

            migrationBuilder.DropColumn(
                name: "RoleAssignmentLearningPage",
                table: "EducationalAssistances");

            migrationBuilder.DropColumn(
                name: "StudentCertificationPage",
                table: "EducationalAssistances");

            migrationBuilder.DropColumn(
                name: "StudentRegistrationPage",
                table: "EducationalAssistances");

            migrationBuilder.DropColumn(
                name: "SummaryOfProceedings",
                table: "EducationalAssistances");

            // On EducationalAssistances01, Down drops NationalIdUrl before making
            // StudenEducationStatus required again. This is the reverse of the order Up used for
            // that table.
            migrationBuilder.DropColumn(
                name: "NationalIdUrl",
                table: "EducationalAssistances01");

            // Restores the NOT NULL rule that Up removed; oldNullable true records the relaxed
            // state being undone. Rows holding NULL in this column need a value before the ALTER
            // can succeed. EF Core's SQL Server generator uses the supplied defaultValue both to
            // update those rows and as the column default.
            migrationBuilder.AlterColumn<string>(
                name: "StudenEducationStatus",
                table: "EducationalAssistances01",
                type: "nvarchar(max)",
                nullable: false,
                defaultValue: "",
                oldClrType: typeof(string),
                oldType: "nvarchar(max)",
                oldNullable: true);
        }
    }
}
