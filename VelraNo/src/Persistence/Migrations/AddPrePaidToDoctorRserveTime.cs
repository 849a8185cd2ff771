/*
 * Schema migration that links wallet transactions to doctor reserve times and adds prepaid-payment
 * fields to reserve times. Up adds the columns, then the index and foreign key. Down removes them
 * in reverse order, so the constraint is gone before its column is dropped.
 */
using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20260118090439_AddPrePaidToDoctorRserveTime")]
    public partial class AddPrePaidToDoctorRserveTime : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable so that existing wallet transaction rows get null here and satisfy the
            // foreign key added below without needing a matching reserve time.
            migrationBuilder.AddColumn<int>(
                name: "DoctorReserveTimeId",
                table: "WalletTransactions",
                type: "int",
                nullable: true);

            // Non-nullable columns need a default to fill existing reserve time rows, so each
            // existing row starts unpaid.
            migrationBuilder.AddColumn<bool>(
                name: "IsPrepaidAmountPaid",
                table: "DoctorReserveTimes",
                type: "bit",
                nullable: false,
                defaultValue: false);

            // Existing rows get a prepaid amount of 0, stored as bigint.
            migrationBuilder.AddColumn<long>(
                name: "PrepaidAmount",
                table: "DoctorReserveTimes",
                type: "bigint",
                nullable: false,
                defaultValue: 0L);

            // The expiry date stays nullable, so rows without a prepaid deadline hold null.
            migrationBuilder.AddColumn<DateTime>(
                name: "PrepaidAmountExpireDate",
                table: "DoctorReserveTimes",
                type: "datetime2",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "UniqueId",
                table: "DoctorReserveTimes",
                type: "nvarchar(max)",
                nullable: true);

            // The index on the new column comes first, then the foreign key to
            // DoctorReserveTimes.Id.
            migrationBuilder.CreateIndex(
                name: "IX_WalletTransactions_DoctorReserveTimeId",
                table: "WalletTransactions",
                column: "DoctorReserveTimeId");

            migrationBuilder.AddForeignKey(
                name: "FK_WalletTransactions_DoctorReserveTimes_DoctorReserveTimeId",
                table: "WalletTransactions",
                column: "DoctorReserveTimeId",
                principalTable: "DoctorReserveTimes",
                principalColumn: "Id");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The foreign key must be dropped first, since SQL Server will not drop a column while
            // a constraint is defined on it.
            migrationBuilder.DropForeignKey(
                name: "FK_WalletTransactions_DoctorReserveTimes_DoctorReserveTimeId",
                table: "WalletTransactions");

            migrationBuilder.DropIndex(
                name: "IX_WalletTransactions_DoctorReserveTimeId",
                table: "WalletTransactions");

            // Dropping these columns discards their data; reapplying Up restores only the
            // defaults, not earlier values.
            migrationBuilder.DropColumn(
                name: "DoctorReserveTimeId",
                table: "WalletTransactions");

            migrationBuilder.DropColumn(
                name: "IsPrepaidAmountPaid",
                table: "DoctorReserveTimes");

            migrationBuilder.DropColumn(
                name: "PrepaidAmount",
                table: "DoctorReserveTimes");

            migrationBuilder.DropColumn(
                name: "PrepaidAmountExpireDate",
                table: "DoctorReserveTimes");

            migrationBuilder.DropColumn(
                name: "UniqueId",
                table: "DoctorReserveTimes");
        }
    }
}
