/*
 * Folds rental devices into the service-device table by removing RentalDevices and pointing
 * ReceptionRentalDevices.DeviceId at ServiceDevices instead. ServiceDevices gains the rental
 * columns (calculation type, device type, price, period) and an optional link to a reception. The
 * steps run in order, so the old constraint goes before its table and the new keys come after the
 * columns they use.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Data.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20240228114744_MixRentalDeviceWithServiceDevice")]
    public partial class MixRentalDeviceWithServiceDevice : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The constraint must go first, because a table that another table's foreign key still
            // references cannot be dropped.
            migrationBuilder.DropForeignKey(
                name: "FK_ReceptionRentalDevices_RentalDevices_RentalDeviceId",
                table: "ReceptionRentalDevices");

            // Existing DeviceId values stay as they were, so each one must already match a
            // ServiceDevices Id or adding the new foreign key below fails.
            migrationBuilder.DropTable(
                name: "RentalDevices");

            migrationBuilder.RenameColumn(
                name: "RentalDeviceId",
                table: "ReceptionRentalDevices",
                newName: "DeviceId");

            migrationBuilder.RenameIndex(
                name: "IX_ReceptionRentalDevices_RentalDeviceId",
                table: "ReceptionRentalDevices",
                newName: "IX_ReceptionRentalDevices_DeviceId");

            // Nullable, so rows already in ServiceDevices get NULL here and in the other optional
            // rental columns.
            migrationBuilder.AddColumn<int>(
                name: "CalculationType",
                table: "ServiceDevices",
                type: "int",
                nullable: true);

            // Non-null with default 0, so every existing row gets 0.
            migrationBuilder.AddColumn<int>(
                name: "DeviceType",
                table: "ServiceDevices",
                type: "int",
                nullable: false,
                defaultValue: 0);

            migrationBuilder.AddColumn<long>(
                name: "Price",
                table: "ServiceDevices",
                type: "bigint",
                nullable: true);

            migrationBuilder.AddColumn<int>(
                name: "ReceptionId",
                table: "ServiceDevices",
                type: "int",
                nullable: true);

            migrationBuilder.AddColumn<int>(
                name: "RentalPeriod",
                table: "ServiceDevices",
                type: "int",
                nullable: true);

            migrationBuilder.CreateIndex(
                name: "IX_ServiceDevices_ReceptionId",
                table: "ServiceDevices",
                column: "ReceptionId");

            // Cascade means deleting a ServiceDevices row also deletes the ReceptionRentalDevices
            // rows that use it.
            migrationBuilder.AddForeignKey(
                name: "FK_ReceptionRentalDevices_ServiceDevices_DeviceId",
                table: "ReceptionRentalDevices",
                column: "DeviceId",
                principalTable: "ServiceDevices",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);

            // No onDelete is given, so this uses NoAction: a reception that devices still
            // reference cannot be deleted.
            migrationBuilder.AddForeignKey(
                name: "FK_ServiceDevices_Receptions_ReceptionId",
                table: "ServiceDevices",
                column: "ReceptionId",
                principalTable: "Receptions",
                principalColumn: "Id");
        }
    }
}
