/*
 * Reshapes the secretary salary schema as an EF Core migration on SQL Server: deductions and
 * surplusages stop referencing secretaries, clinics and offices and become child rows of
 * SecretarySalarySetting, keyed by setting id plus their own Id and deleted along with it. The
 * setting table loses PerHourAmount, has three amount columns renamed, and gains month, year,
 * worked-time totals, a holiday percentage and per-shift columns; SecretaryCenterServices is
 * dropped and SecretarySalarySettingPerMonth is created. Up runs in dependency order: constraints
 * and indexes first, then columns, then renames and additions, with new keys and relations last,
 * because each constraint or index blocks changes to the columns it uses.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20251224114335_AddSecretarySalary")]
    public partial class AddSecretarySalary : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The six foreign keys go first because ClinicId and OfficeId are dropped below and a
            // column cannot be dropped while a constraint still uses it; SecretaryId also stops
            // pointing at Users once it is renamed.
            migrationBuilder.DropForeignKey(
                name: "FK_SecretaryDeductions_Clinics_ClinicId",
                table: "SecretaryDeductions");

            migrationBuilder.DropForeignKey(
                name: "FK_SecretaryDeductions_Offices_OfficeId",
                table: "SecretaryDeductions");

            migrationBuilder.DropForeignKey(
                name: "FK_SecretaryDeductions_Users_SecretaryId",
                table: "SecretaryDeductions");

            migrationBuilder.DropForeignKey(
                name: "FK_SecretarySurplusages_Clinics_ClinicId",
                table: "SecretarySurplusages");

            migrationBuilder.DropForeignKey(
                name: "FK_SecretarySurplusages_Offices_OfficeId",
                table: "SecretarySurplusages");

            migrationBuilder.DropForeignKey(
                name: "FK_SecretarySurplusages_Users_SecretaryId",
                table: "SecretarySurplusages");

            // SecretaryCenterServices is dropped together with all its rows; nothing in Up copies
            // them elsewhere.
            migrationBuilder.DropTable(
                name: "SecretaryCenterServices");

            // The single-column primary key is removed so it can be rebuilt below as a composite
            // key over SecretarySalarySettingId and Id.
            migrationBuilder.DropPrimaryKey(
                name: "PK_SecretarySurplusages",
                table: "SecretarySurplusages");

            // Indexes on ClinicId, OfficeId and SecretaryId are dropped before those columns,
            // since SQL Server will not drop a column that an index still covers.
            migrationBuilder.DropIndex(
                name: "IX_SecretarySurplusages_ClinicId",
                table: "SecretarySurplusages");

            migrationBuilder.DropIndex(
                name: "IX_SecretarySurplusages_OfficeId",
                table: "SecretarySurplusages");

            migrationBuilder.DropIndex(
                name: "IX_SecretarySurplusages_SecretaryId",
                table: "SecretarySurplusages");

            migrationBuilder.DropPrimaryKey(
                name: "PK_SecretaryDeductions",
                table: "SecretaryDeductions");

            migrationBuilder.DropIndex(
                name: "IX_SecretaryDeductions_ClinicId",
                table: "SecretaryDeductions");

            migrationBuilder.DropIndex(
                name: "IX_SecretaryDeductions_OfficeId",
                table: "SecretaryDeductions");

            migrationBuilder.DropIndex(
                name: "IX_SecretaryDeductions_SecretaryId",
                table: "SecretaryDeductions");

            // Dropping these columns discards their values; existing rows keep only what remains,
            // such as Id and the SecretaryId column that is renamed below.
            migrationBuilder.DropColumn(
                name: "ClinicId",
                table: "SecretarySurplusages");

            migrationBuilder.DropColumn(
                name: "CreateDate",
                table: "SecretarySurplusages");

            migrationBuilder.DropColumn(
                name: "EndDate",
                table: "SecretarySurplusages");

            migrationBuilder.DropColumn(
                name: "IsDelete",
                table: "SecretarySurplusages");

            migrationBuilder.DropColumn(
                name: "IsFixed",
                table: "SecretarySurplusages");

            migrationBuilder.DropColumn(
                name: "OfficeId",
                table: "SecretarySurplusages");

            migrationBuilder.DropColumn(
                name: "StartDate",
                table: "SecretarySurplusages");

            // PerHourAmount is dropped rather than renamed, so its values are lost; the
            // AmountPerHour column below is PerReceptionAmount renamed and carries the old
            // reception values, not the old hourly ones.
            migrationBuilder.DropColumn(
                name: "PerHourAmount",
                table: "SecretarySalarySetting");

            migrationBuilder.DropColumn(
                name: "ClinicId",
                table: "SecretaryDeductions");

            migrationBuilder.DropColumn(
                name: "CreateDate",
                table: "SecretaryDeductions");

            migrationBuilder.DropColumn(
                name: "EndDate",
                table: "SecretaryDeductions");

            migrationBuilder.DropColumn(
                name: "IsDelete",
                table: "SecretaryDeductions");

            migrationBuilder.DropColumn(
                name: "IsFixed",
                table: "SecretaryDeductions");

            migrationBuilder.DropColumn(
                name: "OfficeId",
                table: "SecretaryDeductions");

            migrationBuilder.DropColumn(
                name: "StartDate",
                table: "SecretaryDeductions");

            // A rename keeps the stored values, so each existing surplusage keeps its former
            // secretary id under the new name; those values must match an existing
            // SecretarySalarySetting Id, or adding the foreign key at the end of Up fails.
            migrationBuilder.RenameColumn(
                name: "SecretaryId",
                table: "SecretarySurplusages",
                newName: "SecretarySalarySettingId");

            // Renames carry amounts over unchanged; for example, a row whose PerServiceAmount was
            // 500 reads 500 as FixedDailyAmount afterwards.
            migrationBuilder.RenameColumn(
                name: "PerTypeAmount",
                table: "SecretarySalarySetting",
                newName: "OvertimeAmountPerHour");

            migrationBuilder.RenameColumn(
                name: "PerServiceAmount",
                table: "SecretarySalarySetting",
                newName: "FixedDailyAmount");

            migrationBuilder.RenameColumn(
                name: "PerReceptionAmount",
                table: "SecretarySalarySetting",
                newName: "AmountPerHour");

            // Deductions get the same carry-over as surplusages: the old ids must match
            // SecretarySalarySetting rows before the foreign key below is added.
            migrationBuilder.RenameColumn(
                name: "SecretaryId",
                table: "SecretaryDeductions",
                newName: "SecretarySalarySettingId");

            // Non-nullable columns need a default so existing rows can be filled in; every
            // existing setting gets 0 here, and Month and Year below also become 0 on old rows.
            migrationBuilder.AddColumn<float>(
                name: "HolidaysIncreasePercent",
                table: "SecretarySalarySetting",
                type: "real",
                nullable: false,
                defaultValue: 0f);

            migrationBuilder.AddColumn<int>(
                name: "Month",
                table: "SecretarySalarySetting",
                type: "int",
                nullable: false,
                defaultValue: 0);

            // decimal(18,4) keeps four places after the point and up to 14 before it, so 7.25
            // hours is stored as 7.2500.
            migrationBuilder.AddColumn<decimal>(
                name: "TotalOvertimeWorkedHours",
                table: "SecretarySalarySetting",
                type: "decimal(18,4)",
                precision: 18,
                scale: 4,
                nullable: false,
                defaultValue: 0m);

            migrationBuilder.AddColumn<int>(
                name: "TotalWorkedDays",
                table: "SecretarySalarySetting",
                type: "int",
                nullable: false,
                defaultValue: 0);

            migrationBuilder.AddColumn<decimal>(
                name: "TotalWorkedHours",
                table: "SecretarySalarySetting",
                type: "decimal(18,4)",
                precision: 18,
                scale: 4,
                nullable: false,
                defaultValue: 0m);

            // The WorkedShift_ columns are nullable, so existing rows get NULL and need no
            // default; for each of morning, evening and night there is a bigint amount and an int
            // count.
            migrationBuilder.AddColumn<long>(
                name: "WorkedShift_EveningAmount",
                table: "SecretarySalarySetting",
                type: "bigint",
                nullable: true);

            migrationBuilder.AddColumn<int>(
                name: "WorkedShift_EveningShiftCount",
                table: "SecretarySalarySetting",
                type: "int",
                nullable: true);

            migrationBuilder.AddColumn<long>(
                name: "WorkedShift_MorningAmount",
                table: "SecretarySalarySetting",
                type: "bigint",
                nullable: true);

            migrationBuilder.AddColumn<int>(
                name: "WorkedShift_MorningShiftCount",
                table: "SecretarySalarySetting",
                type: "int",
                nullable: true);

            migrationBuilder.AddColumn<long>(
                name: "WorkedShift_NightAmount",
                table: "SecretarySalarySetting",
                type: "bigint",
                nullable: true);

            migrationBuilder.AddColumn<int>(
                name: "WorkedShift_NightShiftCount",
                table: "SecretarySalarySetting",
                type: "int",
                nullable: true);

            migrationBuilder.AddColumn<int>(
                name: "Year",
                table: "SecretarySalarySetting",
                type: "int",
                nullable: false,
                defaultValue: 0);

            // The composite key makes each pair of SecretarySalarySettingId and Id unique, and it
            // is added only after the renames because it refers to the new column name.
            migrationBuilder.AddPrimaryKey(
                name: "PK_SecretarySurplusages",
                table: "SecretarySurplusages",
                columns: new[] { "SecretarySalarySettingId", "Id" });

            migrationBuilder.AddPrimaryKey(
                name: "PK_SecretaryDeductions",
                table: "SecretaryDeductions",
                columns: new[] { "SecretarySalarySettingId", "Id" });

            // The new table is keyed by MonthlySalaryItemId and Month; Month carries the SqlServer
            // identity annotation with seed 1 and step 1, so SQL Server generates its value on
            // insert and ordinary inserts do not supply it.
            migrationBuilder.CreateTable(
                name: "SecretarySalarySettingPerMonth",
                columns: table => new
                {
                    MonthlySalaryItemId = table.Column<int>(type: "int", nullable: false),
                    Month = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    ServicePatientCount = table.Column<int>(type: "int", nullable: false),
                    WagePerMonth = table.Column<long>(type: "bigint", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_SecretarySalarySettingPerMonth", x => new { x.MonthlySalaryItemId, x.Month });
                });

            migrationBuilder.CreateIndex(
                name: "IX_SecretarySalarySettingPerMonth_MonthlySalaryItemId",
                table: "SecretarySalarySettingPerMonth",
                column: "MonthlySalaryItemId");

            // The relations are added last, once the key columns exist under their new names;
            // Cascade means that deleting a SecretarySalarySetting row also deletes its
            // deductions.
            migrationBuilder.AddForeignKey(
                name: "FK_SecretaryDeductions_SecretarySalarySetting_SecretarySalarySettingId",
                table: "SecretaryDeductions",
                column: "SecretarySalarySettingId",
                principalTable: "SecretarySalarySetting",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);

            // Surplusages follow the same cascade rule: removing a setting removes every
            // surplusage row keyed to it.
            migrationBuilder.AddForeignKey(
                name: "FK_SecretarySurplusages_SecretarySalarySetting_SecretarySalarySettingId",
                table: "SecretarySurplusages",
                column: "SecretarySalarySettingId",
                principalTable: "SecretarySalarySetting",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);
        }
    }
}
