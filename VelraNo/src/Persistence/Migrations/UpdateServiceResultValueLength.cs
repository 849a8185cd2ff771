/*
 * Widens the ServiceResults.Value column from 100 to 500 characters and rewrites the CreateDate of
 * seed rows 1 and 2 in ServiceDetailClassifications. Down reverses both changes. EF Core runs Up
 * when the migration is applied and Down when it is rolled back, and the attributes bind it to
 * ApplicationDbContext.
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
    [Migration("20250802065350_UpdateServiceResultValueLength")]
    public partial class UpdateServiceResultValueLength : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The old type and length are given so the provider can build the ALTER statement.
            // Widening keeps every existing value and keeps the column NOT NULL.
            migrationBuilder.AlterColumn<string>(
                name: "Value",
                table: "ServiceResults",
                type: "nvarchar(500)",
                maxLength: 500,
                nullable: false,
                oldClrType: typeof(string),
                oldType: "nvarchar(100)",
                oldMaxLength: 100);

            // Each UpdateData targets one row by its Id key and sets only CreateDate, so other
            // columns of the seed row stay untouched.
            migrationBuilder.UpdateData(
                table: "ServiceDetailClassifications",
                keyColumn: "Id",
                keyValue: 1,
                column: "CreateDate",
                value: new DateTime(2025, 8, 2, 10, 23, 46, 618, DateTimeKind.Local).AddTicks(9196));

            migrationBuilder.UpdateData(
                table: "ServiceDetailClassifications",
                keyColumn: "Id",
                keyValue: 2,
                column: "CreateDate",
                value: new DateTime(2025, 8, 2, 10, 23, 46, 618, DateTimeKind.Local).AddTicks(9453));
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Shrinking back to 100 characters can fail on SQL Server if any stored Value is
            // longer than 100.
            migrationBuilder.AlterColumn<string>(
                name: "Value",
                table: "ServiceResults",
                type: "nvarchar(100)",
                maxLength: 100,
                nullable: false,
                oldClrType: typeof(string),
                oldType: "nvarchar(500)",
                oldMaxLength: 500);

            // Puts back the CreateDate values rows 1 and 2 held before Up ran.
            migrationBuilder.UpdateData(
                table: "ServiceDetailClassifications",
                keyColumn: "Id",
                keyValue: 1,
                column: "CreateDate",
                value: new DateTime(2025, 7, 31, 14, 57, 33, 906, DateTimeKind.Local).AddTicks(9085));

            migrationBuilder.UpdateData(
                table: "ServiceDetailClassifications",
                keyColumn: "Id",
                keyValue: 2,
                column: "CreateDate",
                value: new DateTime(2025, 7, 31, 14, 57, 33, 906, DateTimeKind.Local).AddTicks(9405));
        }
    }
}
