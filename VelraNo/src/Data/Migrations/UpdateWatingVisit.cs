/*
 * Renames the WaitingVisits.QueueCode column to QueueId as an EF Core migration, carrying along
 * its index and its foreign key to DoctorReserveTimes.Id. Up drops the foreign key, renames the
 * column and index, then re-creates the key under the new name. Down undoes the same steps in the
 * same order to restore the QueueCode names.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

namespace VelraNo.Data.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20240101074202_UpdateWatingVisit")]
    public partial class UpdateWatingVisit : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The constraint is dropped first because its name embeds the old column name and it
            // must be re-created against the renamed column.
            migrationBuilder.DropForeignKey(
                name: "FK_WaitingVisits_DoctorReserveTimes_QueueCode",
                table: "WaitingVisits");

            // A rename keeps the existing values in place, so no rows need to be copied or
            // converted.
            migrationBuilder.RenameColumn(
                name: "QueueCode",
                table: "WaitingVisits",
                newName: "QueueId");

            migrationBuilder.RenameIndex(
                name: "IX_WaitingVisits_QueueCode",
                table: "WaitingVisits",
                newName: "IX_WaitingVisits_QueueId");

            // NoAction means deleting a DoctorReserveTimes row that a waiting visit still
            // references is not cascaded; the referencing rows block the delete.
            migrationBuilder.AddForeignKey(
                name: "FK_WaitingVisits_DoctorReserveTimes_QueueId",
                table: "WaitingVisits",
                column: "QueueId",
                principalTable: "DoctorReserveTimes",
                principalColumn: "Id",
                onDelete: ReferentialAction.NoAction);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Down is only a full reverse if this drop, rename and re-add sequence mirrors Up
            // exactly.
            migrationBuilder.DropForeignKey(
                name: "FK_WaitingVisits_DoctorReserveTimes_QueueId",
                table: "WaitingVisits");

            migrationBuilder.RenameColumn(
                name: "QueueId",
                table: "WaitingVisits",
                newName: "QueueCode");

            migrationBuilder.RenameIndex(
                name: "IX_WaitingVisits_QueueId",
                table: "WaitingVisits",
                newName: "IX_WaitingVisits_QueueCode");

            migrationBuilder.AddForeignKey(
                name: "FK_WaitingVisits_DoctorReserveTimes_QueueCode",
                table: "WaitingVisits",
                column: "QueueCode",
                principalTable: "DoctorReserveTimes",
                principalColumn: "Id",
                onDelete: ReferentialAction.NoAction);
        }
    }
}
