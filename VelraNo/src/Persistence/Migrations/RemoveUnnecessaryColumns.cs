/*
 * An Entity Framework Core migration bound to ApplicationDbContext whose Up step removes four
 * columns from the PurchaseFactors table, changing its schema when the migration is applied.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20260126102907_RemoveUnnecessaryColumns")]
    public partial class RemoveUnnecessaryColumns : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Dropping a column discards the values it held in every existing row.
            migrationBuilder.DropColumn(
                name: "ExpirationDate",
                table: "PurchaseFactors");

            migrationBuilder.DropColumn(
                name: "InventoryCount",
                table: "PurchaseFactors");

            // The two price columns are removed together with the two columns above.
            migrationBuilder.DropColumn(
                name: "PurchasePrice",
                table: "PurchaseFactors");

            migrationBuilder.DropColumn(
                name: "SalePrice",
                table: "PurchaseFactors");
        }
    }
}
