/*
 * EF Core migration: it renames the delivery-minutes column on CenterServiceDetails and links each
 * DoctorReserveTimes row to an optional CenterServiceShiftRanges row through a new indexed foreign
 * key column. Down undoes these steps in reverse order.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations;

[DbContext(typeof(ApplicationDbContext))]
[Migration("20250107072224_ServiceReserveTimeChnages")]
public partial class ServiceReserveTimeChnages : Migration
{
    /// <inheritdoc />
    protected override void Up(MigrationBuilder migrationBuilder)
    {
        // A rename keeps the existing values in the column, which a drop and re-add would lose.
        migrationBuilder.RenameColumn(
            name: "DeliveryTimeMinute",
            table: "CenterServiceDetails",
            newName: "DeliveryDurationInMinutes");

        // The column is nullable, so existing reserve-time rows stay valid without a shift range.
        migrationBuilder.AddColumn<int>(
            name: "CenterServiceShiftRangeId",
            table: "DoctorReserveTimes",
            type: "int",
            nullable: true);

        migrationBuilder.CreateIndex(
            name: "IX_DoctorReserveTimes_CenterServiceShiftRangeId",
            table: "DoctorReserveTimes",
            column: "CenterServiceShiftRangeId");

        // With NoAction, deleting a shift range does not cascade to reserve times, and the
        // database rejects the delete while rows still reference it.
        migrationBuilder.AddForeignKey(
            name: "FK_DoctorReserveTimes_CenterServiceShiftRanges_CenterServiceShiftRangeId",
            table: "DoctorReserveTimes",
            column: "CenterServiceShiftRangeId",
            principalTable: "CenterServiceShiftRanges",
            principalColumn: "Id",
            onDelete: ReferentialAction.NoAction);
    }

    /// <inheritdoc />
    protected override void Down(MigrationBuilder migrationBuilder)
    {
        // The foreign key is dropped before the column it constrains, which could not be removed
        // while the constraint exists.
        migrationBuilder.DropForeignKey(
            name: "FK_DoctorReserveTimes_CenterServiceShiftRanges_CenterServiceShiftRangeId",
            table: "DoctorReserveTimes");

        migrationBuilder.DropIndex(
            name: "IX_DoctorReserveTimes_CenterServiceShiftRangeId",
            table: "DoctorReserveTimes");

        migrationBuilder.DropColumn(
            name: "CenterServiceShiftRangeId",
            table: "DoctorReserveTimes");

        migrationBuilder.RenameColumn(
            name: "DeliveryDurationInMinutes",
            table: "CenterServiceDetails",
            newName: "DeliveryTimeMinute");
    }
}
