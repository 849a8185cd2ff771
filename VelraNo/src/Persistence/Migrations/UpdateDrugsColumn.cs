/*
 * Entity Framework Core migration that adds a non-nullable bit column, ErxCalculated, to the Drugs
 * table in Up and removes it in Down.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20250222101006_UpdateDrugsColumn")]
    public partial class UpdateDrugsColumn : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The default of false lets existing rows satisfy the NOT NULL constraint as the
            // column is added.
            migrationBuilder.AddColumn<bool>(
                name: "ErxCalculated",
                table: "Drugs",
                type: "bit",
                nullable: false,
                defaultValue: false);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Any stored flags are lost, so a later Up resets every row to false.
            migrationBuilder.DropColumn(
                name: "ErxCalculated",
                table: "Drugs");
        }
    }
}
