/*
 * Defines an Entity Framework Core migration whose Down step removes three service-device-shift
 * tables, while its Up step makes no schema change.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    public partial class AddServiceDeviceShift : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Each DropTable call is queued on the builder, and the calls run in this order when
            // the migration is reverted.
            migrationBuilder.DropTable(
                name: "ServiceDeviceShiftRangeDevices");

            migrationBuilder.DropTable(
                name: "ServiceDeviceShiftRanges");

            migrationBuilder.DropTable(
                name: "ServiceDeviceShifts");
        }
    }
}
