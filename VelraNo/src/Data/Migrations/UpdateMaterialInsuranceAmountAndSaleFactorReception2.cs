/*
 * Adds three non-nullable bigint share-amount columns to the SaleFactorDetails table in Up and
 * drops them again in Down; the Entity Framework Core migrations runner invokes both.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Data.Migrations
{
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20240904165852_UpdateMaterialInsuranceAmountAndSaleFactorReception2")]
    public partial class UpdateMaterialInsuranceAmountAndSaleFactorReception2 : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The 0 default fills the new column in every existing row, which a non-nullable
            // column needs when the table already holds data.
            migrationBuilder.AddColumn<long>(
                "InsuranceShareAmount",
                "SaleFactorDetails",
                "bigint",
                nullable: false,
                defaultValue: 0L);

            migrationBuilder.AddColumn<long>(
                "SupplementInsuranceShareAmount",
                "SaleFactorDetails",
                "bigint",
                nullable: false,
                defaultValue: 0L);

            migrationBuilder.AddColumn<long>(
                "UserShareAmount",
                "SaleFactorDetails",
                "bigint",
                nullable: false,
                defaultValue: 0L);
        }

        /// <summary>
        /// Dropping the columns also deletes their stored values, so any amounts written after Up
        /// are lost on rollback.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropColumn("InsuranceShareAmount", "SaleFactorDetails");

            migrationBuilder.DropColumn("SupplementInsuranceShareAmount", "SaleFactorDetails");

            migrationBuilder.DropColumn("UserShareAmount", "SaleFactorDetails");
        }
    }
}
