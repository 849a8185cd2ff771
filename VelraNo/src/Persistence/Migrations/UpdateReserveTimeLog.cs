/*
 * EF Core schema migration that adds a nullable datetime2 column, ObjectCreationDate, to the
 * History table when applied and removes it when rolled back.
 */
using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional

namespace VelraNo.Persistence.Migrations
{
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20250520201824_UpdateReserveTimeLog")]
    public partial class UpdateReserveTimeLog : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Because the column is nullable, existing History rows simply hold NULL, so no
            // default value is needed.
            migrationBuilder.AddColumn<DateTime>(
                name: "ObjectCreationDate",
                table: "History",
                type: "datetime2",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Rolling back discards any ObjectCreationDate values written since Up ran.
            migrationBuilder.DropColumn(
                name: "ObjectCreationDate",
                table: "History");
        }
    }
}
