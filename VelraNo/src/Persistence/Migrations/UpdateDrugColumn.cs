/*
 * Adds a non-nullable boolean FormatCalculated column to the Drugs table when applied, and removes
 * it again when rolled back.
 */
#nullable disable

using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20250222093656_UpdateDrugColumn")]
    public partial class UpdateDrugColumn : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The default of false fills the column for rows already in Drugs, so a non-nullable
            // column can be added to a populated table.
            migrationBuilder.AddColumn<bool>(
                name: "FormatCalculated",
                table: "Drugs",
                type: "bit",
                nullable: false,
                defaultValue: false);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Rolling back discards every stored FormatCalculated value.
            migrationBuilder.DropColumn(
                name: "FormatCalculated",
                table: "Drugs");
        }
    }
}
