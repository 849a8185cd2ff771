/*
 * Changes the database schema by adding twelve nullable columns, six to DoctorCenterServices and
 * six to AssistantCenterServices, and removes the same twelve when rolled back. Each table gets a
 * bigint amount column and an int percent column for each of the morning, evening and night
 * shifts. EF Core runs Up when applying this migration and Down when reverting it. The id in the
 * Migration attribute sets its place in the migration sequence, and the DbContext attribute binds
 * it to ApplicationDbContext. Because every new column is nullable, existing rows simply receive
 * NULL, so no default value or data backfill is needed.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

#pragma warning disable CA1814 // Prefer jagged arrays over multidimensionals

namespace VelraNo.Data.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20240918101821_UpdateDoctorAndAssistantSalarySetting")]
    public partial class UpdateDoctorAndAssistantSalarySetting : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Amount columns use bigint, a 64-bit type, so values above int's limit of
            // 2,147,483,647 fit. Setting nullable to true lets rows created before this migration
            // keep NULL here until a value is written.
            migrationBuilder.AddColumn<long>(
                name: "EveningDoctorFinancialAmount",
                table: "DoctorCenterServices",
                type: "bigint",
                nullable: true);

            // Percent columns use int, a 32-bit type. This migration adds no constraint that
            // limits them to a range such as 0 to 100, so the schema accepts any int value,
            // including negative ones.
            migrationBuilder.AddColumn<int>(
                name: "EveningDoctorFinancialPercent",
                table: "DoctorCenterServices",
                type: "int",
                nullable: true);

            migrationBuilder.AddColumn<long>(
                name: "MorningDoctorFinancialAmount",
                table: "DoctorCenterServices",
                type: "bigint",
                nullable: true);

            migrationBuilder.AddColumn<int>(
                name: "MorningDoctorFinancialPercent",
                table: "DoctorCenterServices",
                type: "int",
                nullable: true);

            migrationBuilder.AddColumn<long>(
                name: "NightDoctorFinancialAmount",
                table: "DoctorCenterServices",
                type: "bigint",
                nullable: true);

            migrationBuilder.AddColumn<int>(
                name: "NightDoctorFinancialPercent",
                table: "DoctorCenterServices",
                type: "int",
                nullable: true);

            // The assistant table gets the same six-column shape as the doctor table, with
            // Assistant in place of Doctor in each column name.
            migrationBuilder.AddColumn<long>(
                name: "EveningAssistantFinancialAmount",
                table: "AssistantCenterServices",
                type: "bigint",
                nullable: true);

            migrationBuilder.AddColumn<int>(
                name: "EveningAssistantFinancialPercent",
                table: "AssistantCenterServices",
                type: "int",
                nullable: true);

            migrationBuilder.AddColumn<long>(
                name: "MorningAssistantFinancialAmount",
                table: "AssistantCenterServices",
                type: "bigint",
                nullable: true);

            migrationBuilder.AddColumn<int>(
                name: "MorningAssistantFinancialPercent",
                table: "AssistantCenterServices",
                type: "int",
                nullable: true);

            migrationBuilder.AddColumn<long>(
                name: "NightAssistantFinancialAmount",
                table: "AssistantCenterServices",
                type: "bigint",
                nullable: true);

            migrationBuilder.AddColumn<int>(
                name: "NightAssistantFinancialPercent",
                table: "AssistantCenterServices",
                type: "int",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Down drops exactly the twelve columns that Up added, which returns both tables to
            // their earlier shape. Any values stored in these columns are lost, and running Up
            // again brings them back only as NULL.
            migrationBuilder.DropColumn(
                name: "EveningDoctorFinancialAmount",
                table: "DoctorCenterServices");

            migrationBuilder.DropColumn(
                name: "EveningDoctorFinancialPercent",
                table: "DoctorCenterServices");

            migrationBuilder.DropColumn(
                name: "MorningDoctorFinancialAmount",
                table: "DoctorCenterServices");

            migrationBuilder.DropColumn(
                name: "MorningDoctorFinancialPercent",
                table: "DoctorCenterServices");

            migrationBuilder.DropColumn(
                name: "NightDoctorFinancialAmount",
                table: "DoctorCenterServices");

            migrationBuilder.DropColumn(
                name: "NightDoctorFinancialPercent",
                table: "DoctorCenterServices");

            // Each DropColumn call names its table explicitly. No index or constraint shown here
            // ties these columns to one another, so the drop order does not have to mirror the
            // order in which Up added them.
            migrationBuilder.DropColumn(
                name: "EveningAssistantFinancialAmount",
                table: "AssistantCenterServices");

            migrationBuilder.DropColumn(
                name: "EveningAssistantFinancialPercent",
                table: "AssistantCenterServices");

            migrationBuilder.DropColumn(
                name: "MorningAssistantFinancialAmount",
                table: "AssistantCenterServices");

            migrationBuilder.DropColumn(
                name: "MorningAssistantFinancialPercent",
                table: "AssistantCenterServices");

            migrationBuilder.DropColumn(
                name: "NightAssistantFinancialAmount",
                table: "AssistantCenterServices");

            // This final drop completes the rollback, and after it neither table keeps any of the
            // shift amount or percent columns.
            migrationBuilder.DropColumn(
                name: "NightAssistantFinancialPercent",
                table: "AssistantCenterServices");
        }
    }
}
