/*
 * Defines an Entity Framework Core migration whose Up step applies no schema change. Its Down step
 * removes the warehouse rotation tables with their foreign keys, indexes and link columns, drops
 * the price columns on warehouse transactions, and makes the purchase factor accounting person
 * required again.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    public partial class AddWarehouseRotation : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Foreign keys pointing at WarehouseRotations go first, because the database refuses
            // to drop a table that other tables still reference.
            migrationBuilder.DropForeignKey(
                name: "FK_PurchaseFactors_WarehouseRotations_WarehouseRotationId",
                table: "PurchaseFactors");

            migrationBuilder.DropForeignKey(
                name: "FK_WareHouseReleases_WarehouseRotations_WarehouseRotationId1",
                table: "WareHouseReleases");

            migrationBuilder.DropTable(
                name: "WarehouseRotationAccountDocument");

            migrationBuilder.DropTable(
                name: "WarehouseRotationMaterial");

            migrationBuilder.DropTable(
                name: "WarehouseRotations");

            // Each index is dropped before the column it covers, since a column with an index on
            // it cannot be dropped.
            migrationBuilder.DropIndex(
                name: "IX_WareHouseReleases_WarehouseRotationId1",
                table: "WareHouseReleases");

            migrationBuilder.DropIndex(
                name: "IX_PurchaseFactors_WarehouseRotationId",
                table: "PurchaseFactors");

            migrationBuilder.DropColumn(
                name: "TotalPrice",
                table: "WarehouseTransactions");

            migrationBuilder.DropColumn(
                name: "UnitPrice",
                table: "WarehouseTransactions");

            migrationBuilder.DropColumn(
                name: "WarehouseRotationId",
                table: "WareHouseReleases");

            migrationBuilder.DropColumn(
                name: "WarehouseRotationId1",
                table: "WareHouseReleases");

            migrationBuilder.DropColumn(
                name: "WarehouseRotationId",
                table: "PurchaseFactors");

            // The default of 0 supplies a value for existing rows that hold null when the column
            // becomes non-nullable.
            migrationBuilder.AlterColumn<int>(
                name: "AccountingPersonId",
                table: "PurchaseFactors",
                type: "int",
                nullable: false,
                defaultValue: 0,
                oldClrType: typeof(int),
                oldType: "int",
                oldNullable: true);
        }
    }
}
