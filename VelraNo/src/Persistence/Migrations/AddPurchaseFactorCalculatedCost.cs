/*
 * Adds a required bigint CalculatedUnitCost column to both the PurchaseFactors and
 * PurchaseFactorDetails tables, and Down drops the same two columns so the schema returns to its
 * earlier shape.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20260121113813_AddPurchaseFactorCalculatedCost")]
    public partial class AddPurchaseFactorCalculatedCost : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is non-nullable, so rows already in the table need a value; the default
            // of 0 fills them, and every existing row reads 0 after the upgrade.
            migrationBuilder.AddColumn<long>(
                name: "CalculatedUnitCost",
                table: "PurchaseFactors",
                type: "bigint",
                nullable: false,
                defaultValue: 0L);

            migrationBuilder.AddColumn<long>(
                name: "CalculatedUnitCost",
                table: "PurchaseFactorDetails",
                type: "bigint",
                nullable: false,
                defaultValue: 0L);
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the columns discards any stored costs, and running Up again brings them
            // back only as 0.
            migrationBuilder.DropColumn(
                name: "CalculatedUnitCost",
                table: "PurchaseFactors");

            migrationBuilder.DropColumn(
                name: "CalculatedUnitCost",
                table: "PurchaseFactorDetails");
        }
    }
}
