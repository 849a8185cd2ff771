/*
 * Schema migration for Entity Framework Core that adds two optional datetime2 columns, StartDate
 * and EndDate, to the DoctorDeductions table, and removes both when rolled back.
 */
using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20260408122115_DoctorDeduction_Add_StartDate_EndDate")]
    public partial class DoctorDeduction_Add_StartDate_EndDate : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Marking the column nullable lets existing rows take NULL, so no default value has to
            // be supplied when the column is added.
            migrationBuilder.AddColumn<DateTime>(
                name: "EndDate",
                table: "DoctorDeductions",
                type: "datetime2",
                nullable: true);

            migrationBuilder.AddColumn<DateTime>(
                name: "StartDate",
                table: "DoctorDeductions",
                type: "datetime2",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Rolling back drops both columns and discards any dates stored in them, returning the
            // table to its shape before Up ran.
            migrationBuilder.DropColumn(
                name: "EndDate",
                table: "DoctorDeductions");

            migrationBuilder.DropColumn(
                name: "StartDate",
                table: "DoctorDeductions");
        }
    }
}
