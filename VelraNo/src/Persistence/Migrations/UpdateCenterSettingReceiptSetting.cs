/*
 * Adds three required true/false columns to the CenterSettings table and removes them again on
 * rollback. Up adds each as a SQL Server bit column that defaults to false. Down drops the same
 * three columns.
 */
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20251002075639_UpdateCenterSettingReceiptSetting")]
    public partial class UpdateCenterSettingReceiptSetting : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The default of false is needed because the column is not nullable: rows already in
            // CenterSettings receive false when the column is created, so no separate data update
            // is needed.
            migrationBuilder.AddColumn<bool>(
                name: "ReceptionReceipt_PatientAge",
                table: "CenterSettings",
                type: "bit",
                nullable: false,
                defaultValue: false);

            migrationBuilder.AddColumn<bool>(
                name: "ReceptionReceipt_ShowPatientCustomId",
                table: "CenterSettings",
                type: "bit",
                nullable: false,
                defaultValue: false);

            migrationBuilder.AddColumn<bool>(
                name: "ReceptionReceipt_ShowPatientWeight",
                table: "CenterSettings",
                type: "bit",
                nullable: false,
                defaultValue: false);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping a column discards every value stored in it, so running Up again brings the
            // column back with every row set to false.
            migrationBuilder.DropColumn(
                name: "ReceptionReceipt_PatientAge",
                table: "CenterSettings");

            migrationBuilder.DropColumn(
                name: "ReceptionReceipt_ShowPatientCustomId",
                table: "CenterSettings");

            // The names here must match those in Up exactly, or rollback fails on a missing column
            // or leaves one behind.
            migrationBuilder.DropColumn(
                name: "ReceptionReceipt_ShowPatientWeight",
                table: "CenterSettings");
        }
    }
}
