/*
 * Replaces the free-text account type column on Banks with an integer identifier column, and
 * rewrites CreateDate on the ParaClinicReportTypes rows keyed 1 through 9. Up runs the schema
 * change first and then the nine row updates. Down mirrors Up step by step, restoring the text
 * column and writing a different set of CreateDate values. The DbContext attribute ties the
 * migration to ApplicationDbContext, and Entity Framework Core uses the Migration attribute's id
 * to order it among the other migrations.
 */
using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20250708090215_AddBankAccountType")]
    public partial class AddBankAccountType : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Dropping the text column discards every stored account type, and nothing copies
            // those strings into the new column, so running Down cannot recover them.
            migrationBuilder.DropColumn(
                name: "AccountType",
                table: "Banks");

            // Because the column is non-nullable, existing Banks rows need a value when it is
            // added, and each gets the default 0, so code reading AccountTypeId must tolerate 0 on
            // rows that existed before this migration.
            migrationBuilder.AddColumn<int>(
                name: "AccountTypeId",
                table: "Banks",
                type: "int",
                nullable: false,
                defaultValue: 0);

            // Each update finds one row by its Id and overwrites only CreateDate with a local-kind
            // DateTime. AddTicks counts 100-nanosecond units, so 587 ticks adds 58.7 microseconds
            // past the millisecond part.
            migrationBuilder.UpdateData(
                table: "ParaClinicReportTypes",
                keyColumn: "Id",
                keyValue: 1,
                column: "CreateDate",
                value: new DateTime(2025, 7, 8, 12, 32, 11, 2, DateTimeKind.Local).AddTicks(587));

            // The rows differ only in the ticks offset, here 810 against 587 for row 1, a gap of
            // 22.3 microseconds.
            migrationBuilder.UpdateData(
                table: "ParaClinicReportTypes",
                keyColumn: "Id",
                keyValue: 2,
                column: "CreateDate",
                value: new DateTime(2025, 7, 8, 12, 32, 11, 2, DateTimeKind.Local).AddTicks(810));

            migrationBuilder.UpdateData(
                table: "ParaClinicReportTypes",
                keyColumn: "Id",
                keyValue: 3,
                column: "CreateDate",
                value: new DateTime(2025, 7, 8, 12, 32, 11, 2, DateTimeKind.Local).AddTicks(812));

            migrationBuilder.UpdateData(
                table: "ParaClinicReportTypes",
                keyColumn: "Id",
                keyValue: 4,
                column: "CreateDate",
                value: new DateTime(2025, 7, 8, 12, 32, 11, 2, DateTimeKind.Local).AddTicks(819));

            migrationBuilder.UpdateData(
                table: "ParaClinicReportTypes",
                keyColumn: "Id",
                keyValue: 5,
                column: "CreateDate",
                value: new DateTime(2025, 7, 8, 12, 32, 11, 2, DateTimeKind.Local).AddTicks(820));

            migrationBuilder.UpdateData(
                table: "ParaClinicReportTypes",
                keyColumn: "Id",
                keyValue: 6,
                column: "CreateDate",
                value: new DateTime(2025, 7, 8, 12, 32, 11, 2, DateTimeKind.Local).AddTicks(821));

            migrationBuilder.UpdateData(
                table: "ParaClinicReportTypes",
                keyColumn: "Id",
                keyValue: 7,
                column: "CreateDate",
                value: new DateTime(2025, 7, 8, 12, 32, 11, 2, DateTimeKind.Local).AddTicks(822));

            migrationBuilder.UpdateData(
                table: "ParaClinicReportTypes",
                keyColumn: "Id",
                keyValue: 8,
                column: "CreateDate",
                value: new DateTime(2025, 7, 8, 12, 32, 11, 2, DateTimeKind.Local).AddTicks(823));

            // This is the last row Up touches, so any ParaClinicReportTypes row outside Ids 1 to 9
            // keeps its CreateDate.
            migrationBuilder.UpdateData(
                table: "ParaClinicReportTypes",
                keyColumn: "Id",
                keyValue: 9,
                column: "CreateDate",
                value: new DateTime(2025, 7, 8, 12, 32, 11, 2, DateTimeKind.Local).AddTicks(824));
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Down removes the integer column first, so any AccountTypeId values set after Up are
            // lost on rollback.
            migrationBuilder.DropColumn(
                name: "AccountTypeId",
                table: "Banks");

            // The restored text column is nullable with a 100-character limit, so existing Banks
            // rows come back with null rather than their former account type strings.
            migrationBuilder.AddColumn<string>(
                name: "AccountType",
                table: "Banks",
                type: "nvarchar(100)",
                maxLength: 100,
                nullable: true);

            // Down writes this second set of timestamps rather than the ones Up wrote, so a
            // rollback leaves rows 1 to 9 holding these values, matched by the same keys as in Up.
            migrationBuilder.UpdateData(
                table: "ParaClinicReportTypes",
                keyColumn: "Id",
                keyValue: 1,
                column: "CreateDate",
                value: new DateTime(2025, 7, 7, 15, 47, 28, 964, DateTimeKind.Local).AddTicks(1147));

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

            // Ticks here run from 1147 on row 1 to 1416 on row 9, so rows 2 through 9 fall between
            // 26 and 26.9 microseconds after row 1.
            migrationBuilder.UpdateData(
                table: "ParaClinicReportTypes",
                keyColumn: "Id",
                keyValue: 9,
                column: "CreateDate",
                value: new DateTime(2025, 7, 7, 15, 47, 28, 964, DateTimeKind.Local).AddTicks(1416));
        }
    }
}
