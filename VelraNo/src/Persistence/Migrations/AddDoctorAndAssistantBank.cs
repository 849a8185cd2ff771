/*
 * Adds two optional links from each Banks row, one to Doctors through DoctorId and one to Users
 * through AssistantId, and rewrites the seeded CreateDate values of ParaClinicReportTypes rows 1
 * to 9. Up adds the columns first, then indexes them, then attaches foreign keys, so each step
 * finds what it needs already in place. Down undoes this in reverse: constraints, then indexes,
 * then columns. It then writes back the earlier CreateDate values, so running Up and then Down
 * leaves the schema and seed dates as they were.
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
    [Migration("20250709071309_AddDoctorAndAssistantBank")]
    public partial class AddDoctorAndAssistantBank : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is nullable, so existing Banks rows get null here and need no default. A
            // null foreign key also satisfies the constraint added further down, so old rows stay
            // valid.
            migrationBuilder.AddColumn<int>(
                name: "AssistantId",
                table: "Banks",
                type: "int",
                nullable: true);

            // DoctorId follows the same pattern as AssistantId: nullable int, no default. A bank
            // can therefore be tied to a doctor, an assistant, both or neither.
            migrationBuilder.AddColumn<int>(
                name: "DoctorId",
                table: "Banks",
                type: "int",
                nullable: true);

            // Rows 1 to 9 each receive a fixed local-kind timestamp. The values differ only in
            // their added ticks, which keeps them in Id order. These updates match rows by Id, so
            // they only change seeded rows that still exist under those keys.
            migrationBuilder.UpdateData(
                table: "ParaClinicReportTypes",
                keyColumn: "Id",
                keyValue: 1,
                column: "CreateDate",
                value: new DateTime(2025, 7, 9, 10, 43, 5, 337, DateTimeKind.Local).AddTicks(3275));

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

            migrationBuilder.UpdateData(
                table: "ParaClinicReportTypes",
                keyColumn: "Id",
                keyValue: 9,
                column: "CreateDate",
                value: new DateTime(2025, 7, 9, 10, 43, 5, 337, DateTimeKind.Local).AddTicks(3421));

            // The indexes come before the foreign keys. They cover lookups of banks by assistant
            // or doctor, and the later constraint checks can use them.
            migrationBuilder.CreateIndex(
                name: "IX_Banks_AssistantId",
                table: "Banks",
                column: "AssistantId");

            migrationBuilder.CreateIndex(
                name: "IX_Banks_DoctorId",
                table: "Banks",
                column: "DoctorId");

            // No onDelete is given, so the EF Core default of no action applies. Deleting a doctor
            // still referenced by a bank is rejected rather than cascaded or nulled.
            migrationBuilder.AddForeignKey(
                name: "FK_Banks_Doctors_DoctorId",
                table: "Banks",
                column: "DoctorId",
                principalTable: "Doctors",
                principalColumn: "Id");

            // AssistantId points at the Users table, not at a separate assistants table. Any user
            // Id is therefore accepted, and the same no-action delete rule applies.
            migrationBuilder.AddForeignKey(
                name: "FK_Banks_Users_AssistantId",
                table: "Banks",
                column: "AssistantId",
                principalTable: "Users",
                principalColumn: "Id");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Both foreign keys are dropped before their indexes and columns. The constraints
            // depend on those columns, and dropping a column that a constraint still uses would
            // fail.
            migrationBuilder.DropForeignKey(
                name: "FK_Banks_Doctors_DoctorId",
                table: "Banks");

            migrationBuilder.DropForeignKey(
                name: "FK_Banks_Users_AssistantId",
                table: "Banks");

            // The indexes are removed before the columns they cover, mirroring the order used in
            // Up.
            migrationBuilder.DropIndex(
                name: "IX_Banks_AssistantId",
                table: "Banks");

            migrationBuilder.DropIndex(
                name: "IX_Banks_DoctorId",
                table: "Banks");

            // Dropping the columns discards every stored doctor and assistant link. Rolling back
            // and reapplying brings the columns back only as nulls.
            migrationBuilder.DropColumn(
                name: "AssistantId",
                table: "Banks");

            migrationBuilder.DropColumn(
                name: "DoctorId",
                table: "Banks");

            // These are the CreateDate values that were in place before Up ran, so Down restores
            // the previous seed state for rows 1 to 9. Like Up, each row differs only by a few
            // ticks.
            migrationBuilder.UpdateData(
                table: "ParaClinicReportTypes",
                keyColumn: "Id",
                keyValue: 1,
                column: "CreateDate",
                value: new DateTime(2025, 7, 8, 12, 32, 11, 2, DateTimeKind.Local).AddTicks(587));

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

            migrationBuilder.UpdateData(
                table: "ParaClinicReportTypes",
                keyColumn: "Id",
                keyValue: 9,
                column: "CreateDate",
                value: new DateTime(2025, 7, 8, 12, 32, 11, 2, DateTimeKind.Local).AddTicks(824));
        }
    }
}
