/*
 * Reverts a schema change to the DoctorReserveTimes table and its related center-service tables
 * through Entity Framework Core migrations. Down removes the ServiceDetailId and ServiceDeviceId
 * links from reserve times, drops four shift-related tables and the DeliveryTimeMinute column, and
 * makes DoctorId required again. The steps run in dependency order: constraints first, then tables
 * and indexes, then columns, and the doctor foreign key is rebuilt last.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace VelraNo.Data.Migrations
{
    /// <inheritdoc />
    [Microsoft.EntityFrameworkCore.Infrastructure.DbContext(typeof(VelraNo.Persistence.DataContext.ApplicationDbContext))]
    [Microsoft.EntityFrameworkCore.Migrations.Migration("20240923065607_UpdateDoctorReserveTime")]
    public partial class UpdateDoctorReserveTime : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // All three foreign keys go first, because the columns and indexes dropped below
            // cannot be removed while a constraint still references them. The doctor key is
            // dropped here only so that DoctorId can be altered further down.
            migrationBuilder.DropForeignKey(
                name: "FK_DoctorReserveTimes_Doctors_DoctorId",
                table: "DoctorReserveTimes");

            migrationBuilder.DropForeignKey(
                name: "FK_DoctorReserveTimes_ServiceDetails_ServiceDetailId",
                table: "DoctorReserveTimes");

            migrationBuilder.DropForeignKey(
                name: "FK_DoctorReserveTimes_ServiceDevices_ServiceDeviceId",
                table: "DoctorReserveTimes");

            migrationBuilder.DropTable(
                name: "CenterDoctorShiftCenterService");

            migrationBuilder.DropTable(
                name: "CenterServiceShiftRangeServices");

            migrationBuilder.DropTable(
                name: "CenterServiceShiftRanges");

            migrationBuilder.DropTable(
                name: "CenterServiceShifts");

            // The indexes on the two service columns are removed before the columns themselves,
            // since an index on a column blocks dropping that column.
            migrationBuilder.DropIndex(
                name: "IX_DoctorReserveTimes_ServiceDetailId",
                table: "DoctorReserveTimes");

            migrationBuilder.DropIndex(
                name: "IX_DoctorReserveTimes_ServiceDeviceId",
                table: "DoctorReserveTimes");

            migrationBuilder.DropColumn(
                name: "ServiceDetailId",
                table: "DoctorReserveTimes");

            migrationBuilder.DropColumn(
                name: "ServiceDeviceId",
                table: "DoctorReserveTimes");

            migrationBuilder.DropColumn(
                name: "DeliveryTimeMinute",
                table: "CenterServiceDetails");

            // DoctorId changes from nullable to required, and the default of 0 gives the column a
            // value for rows that have none.
            migrationBuilder.AlterColumn<int>(
                name: "DoctorId",
                table: "DoctorReserveTimes",
                type: "int",
                nullable: false,
                defaultValue: 0,
                oldClrType: typeof(int),
                oldType: "int",
                oldNullable: true);

            // Restores the doctor key dropped at the top, now over the non-nullable column.
            migrationBuilder.AddForeignKey(
                name: "FK_DoctorReserveTimes_Doctors_DoctorId",
                table: "DoctorReserveTimes",
                column: "DoctorId",
                principalTable: "Doctors",
                principalColumn: "Id");
        }
    }
}
