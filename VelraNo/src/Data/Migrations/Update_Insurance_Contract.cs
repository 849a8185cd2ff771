/*
 * Adds two nullable discount columns to the InsuranceContracts table when the migration is
 * applied, and drops them again when it is rolled back.
 */
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Infrastructure;
using VelraNo.Persistence.DataContext;

namespace VelraNo.Data.Migrations;
#nullable disable
[DbContext(typeof(ApplicationDbContext))]
[Migration("20240120062842_Update_Insurance_Contract")]
public partial class Update_Insurance_Contract : Migration
{
    /// <inheritdoc />
    protected override void Up(MigrationBuilder migrationBuilder)
    {
        // Nullable, so existing contract rows stay valid without a default value; bigint allows
        // amounts beyond the int range.
        migrationBuilder.AddColumn<long>(
            name: "DiscountAmount",
            table: "InsuranceContracts",
            type: "bigint",
            nullable: true);

        migrationBuilder.AddColumn<int>(
            name: "DiscountPercent",
            table: "InsuranceContracts",
            type: "int",
            nullable: true);
    }

    /// <inheritdoc />
    protected override void Down(MigrationBuilder migrationBuilder)
    {
        // Dropping the columns discards any discount values stored in them, so rolling back does
        // not keep that data.
        migrationBuilder.DropColumn(
            name: "DiscountAmount",
            table: "InsuranceContracts");

        migrationBuilder.DropColumn(
            name: "DiscountPercent",
            table: "InsuranceContracts");
    }
}
