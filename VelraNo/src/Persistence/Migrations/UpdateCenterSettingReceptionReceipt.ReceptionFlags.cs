/*
 * Adds five boolean flag columns to the CenterSettings table and removes them again on rollback.
 * The EF Core migrations runner applies Up and Down for ApplicationDbContext, in the order set by
 * the timestamped id in the Migration attribute.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20250817093658_UpdateCenterSettingReceptionReceipt")]
    public partial class UpdateCenterSettingReceptionReceipt : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Each column is a non-nullable bit with a false default, so rows that already exist
            // in CenterSettings get false when the column is added.
            migrationBuilder.AddColumn<bool>(
                name: "EnableAutoSmsFromReception",
                table: "CenterSettings",
                type: "bit",
                nullable: false,
                defaultValue: false);

            migrationBuilder.AddColumn<bool>(
                name: "EnableAutoSmsFromSystemSettings",
                table: "CenterSettings",
                type: "bit",
                nullable: false,
                defaultValue: false);

            migrationBuilder.AddColumn<bool>(
                name: "PrintAfterSave",
                table: "CenterSettings",
                type: "bit",
                nullable: false,
                defaultValue: false);

            // Same shape as the other columns, so every existing center starts with all five flags
            // off.
            migrationBuilder.AddColumn<bool>(
                name: "SendToAccounting",
                table: "CenterSettings",
                type: "bit",
                nullable: false,
                defaultValue: false);

            // The names added in Up must match the names dropped in Down exactly, or a rollback
            // would miss a column.
            migrationBuilder.AddColumn<bool>(
                name: "ShowTermsKepmed",
                table: "CenterSettings",
                type: "bit",
                nullable: false,
                defaultValue: false);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping a column discards its stored values, so rolling back and then reapplying
            // resets every flag to false.
            migrationBuilder.DropColumn(
                name: "EnableAutoSmsFromReception",
                table: "CenterSettings");

            migrationBuilder.DropColumn(
                name: "EnableAutoSmsFromSystemSettings",
                table: "CenterSettings");

            migrationBuilder.DropColumn(
                name: "PrintAfterSave",
                table: "CenterSettings");

            migrationBuilder.DropColumn(
                name: "SendToAccounting",
                table: "CenterSettings");

            migrationBuilder.DropColumn(
                name: "ShowTermsKepmed",
                table: "CenterSettings");
        }
    }
}
