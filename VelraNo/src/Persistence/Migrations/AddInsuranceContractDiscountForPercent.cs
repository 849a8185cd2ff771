/*
 * Entity Framework Core migration that adds a required integer discount percent column to the
 * InsuranceContracts table in Up and drops it again in Down, so the two methods must stay exact
 * mirrors.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20251009075948_AddInsuranceContractDiscountForPercent")]
    public partial class AddInsuranceContractDiscountForPercent : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The default of 0 fills existing rows, which lets this non-nullable column be added
            // to a table that already holds data.
            migrationBuilder.AddColumn<int>(
                name: "DiscountPercentForInsurance",
                table: "InsuranceContracts",
                type: "int",
                nullable: false,
                defaultValue: 0);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Rolling back deletes any stored discount values, and reapplying Up brings them back
            // only as 0.
            migrationBuilder.DropColumn(
                name: "DiscountPercentForInsurance",
                table: "InsuranceContracts");
        }
    }
}
