/*
 * Adds a boolean setting column to the CenterSettings table and rewrites the CreateDate value of
 * nine ParaClinicReportTypes rows, keyed by Ids 1 through 9, and it can also undo both changes.
 * Entity Framework Core binds the migration to ApplicationDbContext through the DbContext
 * attribute and orders it among other migrations by the identifier in the Migration attribute. It
 * calls Up when the migration is applied and Down when it is reverted. Down reverses Up step by
 * step: it drops the column and writes back the earlier timestamp for each of the same nine rows.
 */
using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20250707121733_UpdateCenterSettingReceptionComment")]
    public partial class UpdateCenterSettingReceptionComment : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is non-nullable, and defaultValue false gives every CenterSettings row
            // that already exists the value false, so adding the column needs no separate backfill
            // step. The bit store type holds the bool as 0 or 1.
            migrationBuilder.AddColumn<bool>(
                name: "ReceptionReceipt_ShowReceptionComment",
                table: "CenterSettings",
                type: "bit",
                nullable: false,
                defaultValue: false);

            // Each UpdateData call finds one row by its Id key column and writes only CreateDate,
            // leaving the row's other columns as they are. The value is a Local-kind DateTime plus
            // a tick offset, and one tick is 100 nanoseconds.
            migrationBuilder.UpdateData(
                table: "ParaClinicReportTypes",
                keyColumn: "Id",
                keyValue: 1,
                column: "CreateDate",
                value: new DateTime(2025, 7, 7, 15, 47, 28, 964, DateTimeKind.Local).AddTicks(1147));

            // Row 2's offset is 1407 ticks against row 1's 1147, so the two timestamps are 260
            // ticks, or 26 microseconds, apart. Rows 3 to 9 then follow within a few ticks of each
            // other, which keeps the values distinct and ascending by Id.
            migrationBuilder.UpdateData(
                table: "ParaClinicReportTypes",
                keyColumn: "Id",
                keyValue: 2,
                column: "CreateDate",
                value: new DateTime(2025, 7, 7, 15, 47, 28, 964, DateTimeKind.Local).AddTicks(1407));

            migrationBuilder.UpdateData(
                table: "ParaClinicReportTypes",
                keyColumn: "Id",
                keyValue: 3,
                column: "CreateDate",
                value: new DateTime(2025, 7, 7, 15, 47, 28, 964, DateTimeKind.Local).AddTicks(1409));

            migrationBuilder.UpdateData(
                table: "ParaClinicReportTypes",
                keyColumn: "Id",
                keyValue: 4,
                column: "CreateDate",
                value: new DateTime(2025, 7, 7, 15, 47, 28, 964, DateTimeKind.Local).AddTicks(1411));

            migrationBuilder.UpdateData(
                table: "ParaClinicReportTypes",
                keyColumn: "Id",
                keyValue: 5,
                column: "CreateDate",
                value: new DateTime(2025, 7, 7, 15, 47, 28, 964, DateTimeKind.Local).AddTicks(1412));

            migrationBuilder.UpdateData(
                table: "ParaClinicReportTypes",
                keyColumn: "Id",
                keyValue: 6,
                column: "CreateDate",
                value: new DateTime(2025, 7, 7, 15, 47, 28, 964, DateTimeKind.Local).AddTicks(1413));

            migrationBuilder.UpdateData(
                table: "ParaClinicReportTypes",
                keyColumn: "Id",
                keyValue: 7,
                column: "CreateDate",
                value: new DateTime(2025, 7, 7, 15, 47, 28, 964, DateTimeKind.Local).AddTicks(1414));

            migrationBuilder.UpdateData(
                table: "ParaClinicReportTypes",
                keyColumn: "Id",
                keyValue: 8,
                column: "CreateDate",
                value: new DateTime(2025, 7, 7, 15, 47, 28, 964, DateTimeKind.Local).AddTicks(1415));

            // Id 9 is the last row this migration touches, and ParaClinicReportTypes rows with any
            // other Id keep their CreateDate.
            migrationBuilder.UpdateData(
                table: "ParaClinicReportTypes",
                keyColumn: "Id",
                keyValue: 9,
                column: "CreateDate",
                value: new DateTime(2025, 7, 7, 15, 47, 28, 964, DateTimeKind.Local).AddTicks(1416));
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column discards every stored flag value, and Down cannot recover them.
            // Applying Up again brings each row back with false.
            migrationBuilder.DropColumn(
                name: "ReceptionReceipt_ShowReceptionComment",
                table: "CenterSettings");

            // From this point Down writes back the CreateDate values that Up replaced, using the
            // same nine Ids in the same order. Running Down and then Up therefore ends with the
            // same timestamps that Up alone produces.
            migrationBuilder.UpdateData(
                table: "ParaClinicReportTypes",
                keyColumn: "Id",
                keyValue: 1,
                column: "CreateDate",
                value: new DateTime(2025, 7, 7, 11, 37, 29, 497, DateTimeKind.Local).AddTicks(6747));

            migrationBuilder.UpdateData(
                table: "ParaClinicReportTypes",
                keyColumn: "Id",
                keyValue: 2,
                column: "CreateDate",
                value: new DateTime(2025, 7, 7, 11, 37, 29, 497, DateTimeKind.Local).AddTicks(6896));

            migrationBuilder.UpdateData(
                table: "ParaClinicReportTypes",
                keyColumn: "Id",
                keyValue: 3,
                column: "CreateDate",
                value: new DateTime(2025, 7, 7, 11, 37, 29, 497, DateTimeKind.Local).AddTicks(6898));

            migrationBuilder.UpdateData(
                table: "ParaClinicReportTypes",
                keyColumn: "Id",
                keyValue: 4,
                column: "CreateDate",
                value: new DateTime(2025, 7, 7, 11, 37, 29, 497, DateTimeKind.Local).AddTicks(6904));

            migrationBuilder.UpdateData(
                table: "ParaClinicReportTypes",
                keyColumn: "Id",
                keyValue: 5,
                column: "CreateDate",
                value: new DateTime(2025, 7, 7, 11, 37, 29, 497, DateTimeKind.Local).AddTicks(6905));

            migrationBuilder.UpdateData(
                table: "ParaClinicReportTypes",
                keyColumn: "Id",
                keyValue: 6,
                column: "CreateDate",
                value: new DateTime(2025, 7, 7, 11, 37, 29, 497, DateTimeKind.Local).AddTicks(6906));

            migrationBuilder.UpdateData(
                table: "ParaClinicReportTypes",
                keyColumn: "Id",
                keyValue: 7,
                column: "CreateDate",
                value: new DateTime(2025, 7, 7, 11, 37, 29, 497, DateTimeKind.Local).AddTicks(6907));

            migrationBuilder.UpdateData(
                table: "ParaClinicReportTypes",
                keyColumn: "Id",
                keyValue: 8,
                column: "CreateDate",
                value: new DateTime(2025, 7, 7, 11, 37, 29, 497, DateTimeKind.Local).AddTicks(6908));

            // As in Up, each restored value comes from a Local-kind DateTime plus a tick offset.
            // These offsets also rise with Id, here from 6747 for row 1 to 6910 for row 9.
            migrationBuilder.UpdateData(
                table: "ParaClinicReportTypes",
                keyColumn: "Id",
                keyValue: 9,
                column: "CreateDate",
                value: new DateTime(2025, 7, 7, 11, 37, 29, 497, DateTimeKind.Local).AddTicks(6910));
        }
    }
}
