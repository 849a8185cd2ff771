/*
 * Changes the database schema for the ApplicationDbContext model. Up removes a flag column from
 * CenterSettings and adds three nullable columns to ArmedForcesDoctorSettings. Down undoes each of
 * those steps.
 */
#nullable disable

using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20251211073649_UpdateArmedForcesSettings")]
    public partial class UpdateArmedForcesSettings : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Dropping the column deletes its stored values, so a later Down can bring back the
            // column but not the data it held.
            migrationBuilder.DropColumn(
                name: "Laboratory_UseCustomWorkList",
                table: "CenterSettings");

            // The column is nullable, so existing rows get NULL and no default value is needed.
            migrationBuilder.AddColumn<DateTime>(
                name: "ExpireAccessTokenDate",
                table: "ArmedForcesDoctorSettings",
                type: "datetime2",
                nullable: true);

            migrationBuilder.AddColumn<DateTime>(
                name: "ExpireSessionDate",
                table: "ArmedForcesDoctorSettings",
                type: "datetime2",
                nullable: true);

            // nvarchar(max) puts no length limit on the text.
            migrationBuilder.AddColumn<string>(
                name: "RequestId",
                table: "ArmedForcesDoctorSettings",
                type: "nvarchar(max)",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Down drops the columns that Up added, and any values written to them are lost.
            migrationBuilder.DropColumn(
                name: "ExpireAccessTokenDate",
                table: "ArmedForcesDoctorSettings");

            migrationBuilder.DropColumn(
                name: "ExpireSessionDate",
                table: "ArmedForcesDoctorSettings");

            migrationBuilder.DropColumn(
                name: "RequestId",
                table: "ArmedForcesDoctorSettings");

            // The column is non-nullable, so defaultValue false fills it for every existing row
            // when it is re-added.
            migrationBuilder.AddColumn<bool>(
                name: "Laboratory_UseCustomWorkList",
                table: "CenterSettings",
                type: "bit",
                nullable: false,
                defaultValue: false);
        }
    }
}
