/*
 * Entity Framework Core migration that adds two non-nullable columns to the Receptions table in Up
 * and drops them again in Down, so applying then reverting it leaves the table's columns as they
 * were.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20250118055901_AddCustomPayableToReception")]
    public partial class AddCustomPayableToReception : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Because the column is non-nullable, rows already in the table are filled with 0;
            // bigint holds the C# long value.
            migrationBuilder.AddColumn<long>(
                name: "CalculatedPayable",
                table: "Receptions",
                type: "bigint",
                nullable: false,
                defaultValue: 0L);

            // Existing rows start as false, so no stored reception counts as custom until it is
            // updated.
            migrationBuilder.AddColumn<bool>(
                name: "IsCustomPayable",
                table: "Receptions",
                type: "bit",
                nullable: false,
                defaultValue: false);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Rolling back drops both columns added in Up, losing any values written to them.
            migrationBuilder.DropColumn(
                name: "CalculatedPayable",
                table: "Receptions");

            migrationBuilder.DropColumn(
                name: "IsCustomPayable",
                table: "Receptions");
        }
    }
}
