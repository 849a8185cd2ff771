/*
 * An Entity Framework Core migration whose Up makes no schema changes, while Down removes the
 * DynamicReports and DynamicReportSettings tables and the WarehouseRotationId foreign key and
 * index on WareHouseReleases, then restores nullable WarehouseReleaseId and WarehouseRotationId1
 * columns with a new index and foreign key.
 */
using Microsoft.EntityFrameworkCore.Migrations;


namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    public partial class AddDynamicReport : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The constraint is dropped before its index, since some database engines refuse to
            // drop an index that a foreign key still uses.
            migrationBuilder.DropForeignKey(
                name: "FK_WareHouseReleases_WarehouseRotations_WarehouseRotationId",
                table: "WareHouseReleases");

            migrationBuilder.DropTable(
                name: "DynamicReports");

            migrationBuilder.DropTable(
                name: "DynamicReportSettings");

            migrationBuilder.DropIndex(
                name: "IX_WareHouseReleases_WarehouseRotationId",
                table: "WareHouseReleases");

            // Nullable, so existing rows receive NULL and need no default value.
            migrationBuilder.AddColumn<int>(
                name: "WarehouseReleaseId",
                table: "WarehouseRotations",
                type: "int",
                nullable: true);

            migrationBuilder.AddColumn<int>(
                name: "WarehouseRotationId1",
                table: "WareHouseReleases",
                type: "int",
                nullable: true);

            // Created before the foreign key below, which then has an index on
            // WarehouseRotationId1.
            migrationBuilder.CreateIndex(
                name: "IX_WareHouseReleases_WarehouseRotationId1",
                table: "WareHouseReleases",
                column: "WarehouseRotationId1");

            // NoAction makes the database reject deleting a rotation that a release still
            // references, rather than cascading the delete.
            migrationBuilder.AddForeignKey(
                name: "FK_WareHouseReleases_WarehouseRotations_WarehouseRotationId1",
                table: "WareHouseReleases",
                column: "WarehouseRotationId1",
                principalTable: "WarehouseRotations",
                principalColumn: "Id",
                onDelete: ReferentialAction.NoAction);
        }
    }
}
