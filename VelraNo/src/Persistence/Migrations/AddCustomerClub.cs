/*
 * An Entity Framework Core migration whose Down step removes coupon and score data from the schema
 * by dropping the Receptions-to-Coupons foreign key, three tables, an index on Receptions, and
 * coupon and score columns on Receptions and DoneServices.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    public partial class AddCustomerClub : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // This goes first because Receptions still references Coupons while the key exists,
            // and the database would refuse to drop that table.
            migrationBuilder.DropForeignKey(
                name: "FK_Receptions_Coupons_CouponId",
                table: "Receptions");

            migrationBuilder.DropTable(
                name: "Coupons");

            migrationBuilder.DropTable(
                name: "ServiceDetailSettings");

            migrationBuilder.DropTable(
                name: "CouponSettings");

            // The index is built on CouponId, so it is removed before that column is dropped
            // below.
            migrationBuilder.DropIndex(
                name: "IX_Receptions_CouponId",
                table: "Receptions");
            migrationBuilder.DropColumn(
                name: "CouponDiscount",
                table: "Receptions");
            migrationBuilder.DropColumn(
                name: "CouponId",
                table: "Receptions");

            migrationBuilder.DropColumn(
                name: "IsScoreSpent",
                table: "Receptions");

            migrationBuilder.DropColumn(
                name: "Score",
                table: "Receptions");

            // CouponDiscount and Score also exist on Receptions, so the table argument decides
            // which copy is dropped.
            migrationBuilder.DropColumn(
                name: "CouponDiscount",
                table: "DoneServices");

            migrationBuilder.DropColumn(
                name: "CouponDiscountPercent",
                table: "DoneServices");

            migrationBuilder.DropColumn(
                name: "Score",
                table: "DoneServices");
        }
    }
}
