/*
 * Makes the receiver reference on warehouse releases optional, and rewrites the creation dates of
 * nine seeded report-type rows; Down reverses both. Up drops the receiver foreign key, changes the
 * column, updates the rows, then adds the key back. It is re-added with no-action delete behaviour
 * instead of cascade. Down runs the same steps in the same order, restoring the non-null column,
 * the exact earlier timestamps and cascade delete. Both methods depend on that drop-alter-recreate
 * order, because SQL Server will not alter a column that a foreign key constraint still covers.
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
    [Migration("20250709112127_UpdateWarehouseReleaseReceiverId")]
    public partial class UpdateWarehouseReleaseReceiverId : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The constraint has to go before the AlterColumn below, which would otherwise fail
            // while the key still references ReceiverId.
            migrationBuilder.DropForeignKey(
                name: "FK_WareHouseReleases_Users_ReceiverId",
                table: "WareHouseReleases");

            // Only nullability changes; the SQL type stays int. Rows that already hold a receiver
            // are unchanged, and new rows may leave it null. A null ReceiverId is not checked
            // against Users.
            migrationBuilder.AlterColumn<int>(
                name: "ReceiverId",
                table: "WareHouseReleases",
                type: "int",
                nullable: true,
                oldClrType: typeof(int),
                oldType: "int");

            // The nine UpdateData calls give rows 1 to 9 the same midnight CreateDate with
            // Unspecified kind. If one of these keys has no row, the update affects nothing rather
            // than inserting one.
            migrationBuilder.UpdateData(
                table: "ParaClinicReportTypes",
                keyColumn: "Id",
                keyValue: 1,
                column: "CreateDate",
                value: new DateTime(2025, 7, 9, 0, 0, 0, 0, DateTimeKind.Unspecified));

            // Rows 2 to 9 repeat the row 1 update with only the key value changed, so all nine end
            // with an identical timestamp.
            migrationBuilder.UpdateData(
                table: "ParaClinicReportTypes",
                keyColumn: "Id",
                keyValue: 2,
                column: "CreateDate",
                value: new DateTime(2025, 7, 9, 0, 0, 0, 0, DateTimeKind.Unspecified));

            migrationBuilder.UpdateData(
                table: "ParaClinicReportTypes",
                keyColumn: "Id",
                keyValue: 3,
                column: "CreateDate",
                value: new DateTime(2025, 7, 9, 0, 0, 0, 0, DateTimeKind.Unspecified));

            migrationBuilder.UpdateData(
                table: "ParaClinicReportTypes",
                keyColumn: "Id",
                keyValue: 4,
                column: "CreateDate",
                value: new DateTime(2025, 7, 9, 0, 0, 0, 0, DateTimeKind.Unspecified));

            migrationBuilder.UpdateData(
                table: "ParaClinicReportTypes",
                keyColumn: "Id",
                keyValue: 5,
                column: "CreateDate",
                value: new DateTime(2025, 7, 9, 0, 0, 0, 0, DateTimeKind.Unspecified));

            migrationBuilder.UpdateData(
                table: "ParaClinicReportTypes",
                keyColumn: "Id",
                keyValue: 6,
                column: "CreateDate",
                value: new DateTime(2025, 7, 9, 0, 0, 0, 0, DateTimeKind.Unspecified));

            migrationBuilder.UpdateData(
                table: "ParaClinicReportTypes",
                keyColumn: "Id",
                keyValue: 7,
                column: "CreateDate",
                value: new DateTime(2025, 7, 9, 0, 0, 0, 0, DateTimeKind.Unspecified));

            migrationBuilder.UpdateData(
                table: "ParaClinicReportTypes",
                keyColumn: "Id",
                keyValue: 8,
                column: "CreateDate",
                value: new DateTime(2025, 7, 9, 0, 0, 0, 0, DateTimeKind.Unspecified));

            migrationBuilder.UpdateData(
                table: "ParaClinicReportTypes",
                keyColumn: "Id",
                keyValue: 9,
                column: "CreateDate",
                value: new DateTime(2025, 7, 9, 0, 0, 0, 0, DateTimeKind.Unspecified));

            // The key is recreated on the now-nullable column with NoAction. Deleting a user who
            // is still the receiver of a release is rejected by the database rather than removing
            // the release.
            migrationBuilder.AddForeignKey(
                name: "FK_WareHouseReleases_Users_ReceiverId",
                table: "WareHouseReleases",
                column: "ReceiverId",
                principalTable: "Users",
                principalColumn: "Id",
                onDelete: ReferentialAction.NoAction);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Down drops the key first for the same reason as in Up: the column below cannot be
            // altered while the constraint exists.
            migrationBuilder.DropForeignKey(
                name: "FK_WareHouseReleases_Users_ReceiverId",
                table: "WareHouseReleases");

            // Turns ReceiverId back into a required column, with 0 declared as the default for the
            // non-null column.
            migrationBuilder.AlterColumn<int>(
                name: "ReceiverId",
                table: "WareHouseReleases",
                type: "int",
                nullable: false,
                defaultValue: 0,
                oldClrType: typeof(int),
                oldType: "int",
                oldNullable: true);

            // Down writes back per-row timestamps with Local kind, so the rows no longer share one
            // value. AddTicks(3275) adds 3275 × 100 ns, which is 0.3275 ms past the 337 ms already
            // in the constructor.
            migrationBuilder.UpdateData(
                table: "ParaClinicReportTypes",
                keyColumn: "Id",
                keyValue: 1,
                column: "CreateDate",
                value: new DateTime(2025, 7, 9, 10, 43, 5, 337, DateTimeKind.Local).AddTicks(3275));

            // Row 2 differs from row 1 only in ticks: 3413 − 3275 = 138 ticks, or 13.8
            // microseconds.
            migrationBuilder.UpdateData(
                table: "ParaClinicReportTypes",
                keyColumn: "Id",
                keyValue: 2,
                column: "CreateDate",
                value: new DateTime(2025, 7, 9, 10, 43, 5, 337, DateTimeKind.Local).AddTicks(3413));

            migrationBuilder.UpdateData(
                table: "ParaClinicReportTypes",
                keyColumn: "Id",
                keyValue: 3,
                column: "CreateDate",
                value: new DateTime(2025, 7, 9, 10, 43, 5, 337, DateTimeKind.Local).AddTicks(3414));

            migrationBuilder.UpdateData(
                table: "ParaClinicReportTypes",
                keyColumn: "Id",
                keyValue: 4,
                column: "CreateDate",
                value: new DateTime(2025, 7, 9, 10, 43, 5, 337, DateTimeKind.Local).AddTicks(3416));

            migrationBuilder.UpdateData(
                table: "ParaClinicReportTypes",
                keyColumn: "Id",
                keyValue: 5,
                column: "CreateDate",
                value: new DateTime(2025, 7, 9, 10, 43, 5, 337, DateTimeKind.Local).AddTicks(3417));

            migrationBuilder.UpdateData(
                table: "ParaClinicReportTypes",
                keyColumn: "Id",
                keyValue: 6,
                column: "CreateDate",
                value: new DateTime(2025, 7, 9, 10, 43, 5, 337, DateTimeKind.Local).AddTicks(3418));

            migrationBuilder.UpdateData(
                table: "ParaClinicReportTypes",
                keyColumn: "Id",
                keyValue: 7,
                column: "CreateDate",
                value: new DateTime(2025, 7, 9, 10, 43, 5, 337, DateTimeKind.Local).AddTicks(3419));

            migrationBuilder.UpdateData(
                table: "ParaClinicReportTypes",
                keyColumn: "Id",
                keyValue: 8,
                column: "CreateDate",
                value: new DateTime(2025, 7, 9, 10, 43, 5, 337, DateTimeKind.Local).AddTicks(3420));

            // Rows 3 to 9 step up by one tick each, from 3414 to 3421, so each row keeps a
            // distinct restored value.
            migrationBuilder.UpdateData(
                table: "ParaClinicReportTypes",
                keyColumn: "Id",
                keyValue: 9,
                column: "CreateDate",
                value: new DateTime(2025, 7, 9, 10, 43, 5, 337, DateTimeKind.Local).AddTicks(3421));

            // The restored key uses Cascade, so deleting a user also deletes every release that
            // names that user as receiver. This is the reverse of the NoAction behaviour set in
            // Up.
            migrationBuilder.AddForeignKey(
                name: "FK_WareHouseReleases_Users_ReceiverId",
                table: "WareHouseReleases",
                column: "ReceiverId",
                principalTable: "Users",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);
        }
    }
}
