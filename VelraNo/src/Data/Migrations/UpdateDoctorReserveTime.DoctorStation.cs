/*
 * Entity Framework Core migration that reshapes doctor scheduling data. Up drops the Lunch column
 * from DoctorReserveTimes, adds StationId and StationName to Doctors, then rewrites some
 * reserve-time end dates with raw SQL. Down undoes the schema changes only.
 */
#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional

using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Data.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20240923065607_UpdateDoctorReserveTime")]
    public partial class UpdateDoctorReserveTime : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The Lunch values are discarded here and are not recovered by Down.
            migrationBuilder.DropColumn(
                name: "Lunch",
                table: "DoctorReserveTimes");

            // The column is NOT NULL, so existing Doctors rows receive the supplied default.
            migrationBuilder.AddColumn<Guid>(
                name: "StationId",
                table: "Doctors",
                type: "uniqueidentifier",
                nullable: false,
                defaultValue: new Guid("00000000-0000-0000-0000-000000000000"));

            migrationBuilder.AddColumn<string>(
                name: "StationName",
                table: "Doctors",
                type: "nvarchar(max)",
                nullable: true);

            // Only rows whose EndTime equals '2100-01-01' exactly (midnight) match. Each one is
            // set to one minute before the server's current GETDATE time, so it ends in the past.
            migrationBuilder.Sql(@"
UPDATE DoctorReserveTimes
SET EndTime = DATEADD(MINUTE, -1, GETDATE())
WHERE EndTime = '2100-01-01';
");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Down does not restore EndTime values changed by the SQL in Up.
            migrationBuilder.DropColumn(
                name: "StationId",
                table: "Doctors");

            migrationBuilder.DropColumn(
                name: "StationName",
                table: "Doctors");

            // The Lunch column is recreated with 0 in every row.
            migrationBuilder.AddColumn<byte>(
                name: "Lunch",
                table: "DoctorReserveTimes",
                type: "tinyint",
                nullable: false,
                defaultValue: (byte)0);
        }
    }
}
