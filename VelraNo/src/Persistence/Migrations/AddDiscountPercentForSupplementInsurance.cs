/*
 * Adds an integer discount-percent column to the SupplementaryInsuranceContracts table when the
 * migration is applied, and drops it again when the migration is rolled back.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20251009105207_AddDiscountPercentForSupplementInsurance")]
    public partial class AddDiscountPercentForSupplementInsurance : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is non-nullable, so the default of 0 fills every existing row and lets
            // the column be added to a table that already holds data.
            migrationBuilder.AddColumn<int>(
                name: "DiscountPercentForSupplementInsurance",
                table: "SupplementaryInsuranceContracts",
                type: "int",
                nullable: false,
                defaultValue: 0);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Rolling back removes the column along with any discount values stored in it, and
            // they cannot be recovered.
            migrationBuilder.DropColumn(
                name: "DiscountPercentForSupplementInsurance",
                table: "SupplementaryInsuranceContracts");
        }
    }
}
