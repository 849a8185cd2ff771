/*
 * An EF Core migration that adds a required integer CalculationOrderType column to the
 * SupplementaryInsuranceContracts table, and removes it again when rolled back.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20241229070905_AddSupplementInsuranceCalculationOrderType")]
    /// <inheritdoc />
    public partial class AddSupplementInsuranceCalculationOrderType : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is not nullable, so the default of 2 is needed to fill the column for
            // every contract row that already exists when it is added.
            migrationBuilder.AddColumn<int>(
                name: "CalculationOrderType",
                table: "SupplementaryInsuranceContracts",
                type: "int",
                nullable: false,
                defaultValue: 2);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column discards its stored values, so rolling back and reapplying this
            // migration resets every existing row to 2.
            migrationBuilder.DropColumn(
                name: "CalculationOrderType",
                table: "SupplementaryInsuranceContracts");
        }
    }
}
