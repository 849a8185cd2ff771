/*
 * Swaps how GeneralHealthInformation stores a health answer: Up drops the OptionValues column and
 * adds a nullable int SelectedOptionId, and Down does the reverse.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20250409181937_UpdateHealthInfo2")]
    public partial class UpdateHealthInfo2 : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Any stored OptionValues data is discarded, because nothing copies it into the new
            // column.
            migrationBuilder.DropColumn(
                name: "OptionValues",
                table: "GeneralHealthInformation");

            // Being nullable lets existing rows take NULL without a default value.
            migrationBuilder.AddColumn<int>(
                name: "SelectedOptionId",
                table: "GeneralHealthInformation",
                type: "int",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Down undoes Up in reverse order, discarding any SelectedOptionId values.
            migrationBuilder.DropColumn(
                name: "SelectedOptionId",
                table: "GeneralHealthInformation");

            // The restored column comes back NULL in every row, so the earlier OptionValues data
            // is not recovered.
            migrationBuilder.AddColumn<string>(
                name: "OptionValues",
                table: "GeneralHealthInformation",
                type: "nvarchar(max)",
                nullable: true);
        }
    }
}
