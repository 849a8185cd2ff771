/*
 * Entity Framework Core migration that adds two non-nullable int columns, QueueNumber on
 * WaitingVisits and QueueStartPointNumber on Doctors, and removes both when rolled back.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Data.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20240601075304_Add_Doctor_Queue_Number")]
    public partial class Add_Doctor_Queue_Number : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Because the column is non-nullable, rows already in the table need a value, so each
            // existing waiting visit gets 0.
            migrationBuilder.AddColumn<int>(
                name: "QueueNumber",
                table: "WaitingVisits",
                type: "int",
                nullable: false,
                defaultValue: 0);

            // Each existing doctor likewise gets 0 here.
            migrationBuilder.AddColumn<int>(
                name: "QueueStartPointNumber",
                table: "Doctors",
                type: "int",
                nullable: false,
                defaultValue: 0);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Rolling back drops the column, so any queue numbers stored since Up ran are lost.
            migrationBuilder.DropColumn(
                name: "QueueNumber",
                table: "WaitingVisits");

            // This undoes the second addition in Up.
            migrationBuilder.DropColumn(
                name: "QueueStartPointNumber",
                table: "Doctors");
        }
    }
}
