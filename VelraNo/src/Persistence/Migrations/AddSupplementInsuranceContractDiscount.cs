/*
 * Adds two nullable discount columns, an amount and a percent, to the
 * SupplementaryInsuranceContracts table for ApplicationDbContext, and drops them again when rolled
 * back.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20250204061836_AddSupplementInsuranceContractDiscount")]
    public partial class AddSupplementInsuranceContractDiscount : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable, so existing contract rows need no default value; bigint allows larger
            // amounts than int.
            migrationBuilder.AddColumn<long>(
                name: "DiscountAmount",
                table: "SupplementaryInsuranceContracts",
                type: "bigint",
                nullable: true);

            // Also nullable; the int column itself enforces no range such as 0 to 100.
            migrationBuilder.AddColumn<int>(
                name: "DiscountPercent",
                table: "SupplementaryInsuranceContracts",
                type: "int",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column discards any stored discount amounts, which a later reapply
            // cannot restore.
            migrationBuilder.DropColumn(
                name: "DiscountAmount",
                table: "SupplementaryInsuranceContracts");

            // Stored percents are lost the same way.
            migrationBuilder.DropColumn(
                name: "DiscountPercent",
                table: "SupplementaryInsuranceContracts");
        }
    }
}
