/*
 * Entity Framework Core migration that adds two nullable time columns,
 * DailyReport_SummaryReportEndTime and DailyReport_SummaryReportStartTime, to CenterSettings; Down
 * drops the same pair.
 */
using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

namespace VelraNo.Persistence.Migrations;

/// <inheritdoc />
[DbContext(typeof(ApplicationDbContext))]
[Migration("20260531074410_AddStartTimeAndEndTimeToSms")]
public partial class AddStartTimeAndEndTimeToSms : Migration
{
    /// <inheritdoc />
    protected override void Up(MigrationBuilder migrationBuilder)
    {
        // Nullable, so existing CenterSettings rows receive no value and need no default; the
        // TimeSpan property is stored as the "time" column type.
        migrationBuilder.AddColumn<TimeSpan>(
            name: "DailyReport_SummaryReportEndTime",
            table: "CenterSettings",
            type: "time",
            nullable: true);

        migrationBuilder.AddColumn<TimeSpan>(
            name: "DailyReport_SummaryReportStartTime",
            table: "CenterSettings",
            type: "time",
            nullable: true);
    }

    /// <inheritdoc />
    protected override void Down(MigrationBuilder migrationBuilder)
    {
        // Dropping discards any stored times, so rolling back and reapplying leaves both columns
        // empty.
        migrationBuilder.DropColumn(
            name: "DailyReport_SummaryReportEndTime",
            table: "CenterSettings");

        migrationBuilder.DropColumn(
            name: "DailyReport_SummaryReportStartTime",
            table: "CenterSettings");
    }
}
