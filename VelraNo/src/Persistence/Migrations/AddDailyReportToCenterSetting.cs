/*
 * Adds two daily-report SMS columns to the CenterSettings table and removes them again on
 * rollback. Up adds a required flag and an optional text column, and Down drops the same two
 * columns.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20250531080131_AddDailyReportToCenterSetting")]
    public partial class AddDailyReportToCenterSetting : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Non-nullable with a default of false, so existing rows get a value without a
            // separate backfill.
            migrationBuilder.AddColumn<bool>(
                name: "DailyReport_SendSummaryReportSms",
                table: "CenterSettings",
                type: "bit",
                nullable: false,
                defaultValue: false);

            // Nullable, so existing rows hold null; nvarchar(max) puts no length limit on the
            // value.
            migrationBuilder.AddColumn<string>(
                name: "DailyReport_SummaryReportSmsReceivers",
                table: "CenterSettings",
                type: "nvarchar(max)",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping loses any stored values, and reapplying Up brings the flag back as false
            // and the receivers as null.
            migrationBuilder.DropColumn(
                name: "DailyReport_SendSummaryReportSms",
                table: "CenterSettings");

            migrationBuilder.DropColumn(
                name: "DailyReport_SummaryReportSmsReceivers",
                table: "CenterSettings");
        }
    }
}
