/*
 * Links each row in DoctorReserveTimes to an optional row in CenterDoctorShiftRanges by adding a
 * nullable integer column, an index and a foreign key. Down removes the same three objects in
 * reverse order, so the key is dropped before the column it depends on.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20241210085551_AddCenterDoctorShiftRangeIdToDoctorReserveTime")]
    public partial class AddCenterDoctorShiftRangeIdToDoctorReserveTime : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable, so existing reservation rows stay valid and start with no shift range.
            migrationBuilder.AddColumn<int>(
                name: "CenterDoctorShiftRangeId",
                table: "DoctorReserveTimes",
                type: "int",
                nullable: true);

            // Speeds up finding reservations by shift range and checking the foreign key.
            migrationBuilder.CreateIndex(
                name: "IX_DoctorReserveTimes_CenterDoctorShiftRangeId",
                table: "DoctorReserveTimes",
                column: "CenterDoctorShiftRangeId");

            // No delete action is given, so the database default applies when a referenced shift
            // range row is removed.
            migrationBuilder.AddForeignKey(
                name: "FK_DoctorReserveTimes_CenterDoctorShiftRanges_CenterDoctorShiftRangeId",
                table: "DoctorReserveTimes",
                column: "CenterDoctorShiftRangeId",
                principalTable: "CenterDoctorShiftRanges",
                principalColumn: "Id");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropForeignKey(
                name: "FK_DoctorReserveTimes_CenterDoctorShiftRanges_CenterDoctorShiftRangeId",
                table: "DoctorReserveTimes");

            migrationBuilder.DropIndex(
                name: "IX_DoctorReserveTimes_CenterDoctorShiftRangeId",
                table: "DoctorReserveTimes");

            // Any shift range links stored in this column are lost, and running Up again brings
            // the column back empty.
            migrationBuilder.DropColumn(
                name: "CenterDoctorShiftRangeId",
                table: "DoctorReserveTimes");
        }
    }
}
