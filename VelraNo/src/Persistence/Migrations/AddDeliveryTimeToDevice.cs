/*
 * An Entity Framework Core migration that adds a required integer delivery duration in minutes to
 * service devices and an optional link from doctor reserve times to service device shift ranges.
 * Up adds the columns and then indexes and constrains the new link, while Down undoes these steps
 * in reverse order.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20250115045347_AddDeliveryTimeToDevice")]
    public partial class AddDeliveryTimeToDevice : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is non-nullable, so existing device rows get the default of 0 minutes.
            migrationBuilder.AddColumn<int>(
                name: "DeliveryDurationInMinutes",
                table: "ServiceDevices",
                type: "int",
                nullable: false,
                defaultValue: 0);

            // Nullable, so existing reserve times can stay without a shift range.
            migrationBuilder.AddColumn<int>(
                name: "ServiceDeviceShiftRangeId",
                table: "DoctorReserveTimes",
                type: "int",
                nullable: true);

            // Supports lookups and joins on the new link column.
            migrationBuilder.CreateIndex(
                name: "IX_DoctorReserveTimes_ServiceDeviceShiftRangeId",
                table: "DoctorReserveTimes",
                column: "ServiceDeviceShiftRangeId");

            migrationBuilder.AddForeignKey(
                name: "FK_DoctorReserveTimes_ServiceDeviceShiftRanges_ServiceDeviceShiftRangeId",
                table: "DoctorReserveTimes",
                column: "ServiceDeviceShiftRangeId",
                principalTable: "ServiceDeviceShiftRanges",
                principalColumn: "Id");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The constraint is dropped first because the column cannot be removed while a foreign
            // key references it.
            migrationBuilder.DropForeignKey(
                name: "FK_DoctorReserveTimes_ServiceDeviceShiftRanges_ServiceDeviceShiftRangeId",
                table: "DoctorReserveTimes");

            // The index also depends on the column, so it goes before the column is dropped.
            migrationBuilder.DropIndex(
                name: "IX_DoctorReserveTimes_ServiceDeviceShiftRangeId",
                table: "DoctorReserveTimes");

            // Any stored durations are lost when this runs.
            migrationBuilder.DropColumn(
                name: "DeliveryDurationInMinutes",
                table: "ServiceDevices");

            migrationBuilder.DropColumn(
                name: "ServiceDeviceShiftRangeId",
                table: "DoctorReserveTimes");
        }
    }
}
