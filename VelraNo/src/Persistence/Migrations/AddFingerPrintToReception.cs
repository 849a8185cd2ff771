/*
 * An Entity Framework Core migration that adds two nullable byte-array columns stored as
 * varbinary(max) to the Receptions table in Up, and removes the same two columns in Down.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20241127090742_AddFingerPrintToReception")]
    public partial class AddFingerPrintToReception : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is nullable, so rows that already exist in Receptions keep a null here
            // and need no default value.
            migrationBuilder.AddColumn<byte[]>(
                name: "FingerPrintData",
                table: "Receptions",
                type: "varbinary(max)",
                nullable: true);

            // Same type and nullability as FingerPrintData, so existing rows also get null in this
            // column.
            migrationBuilder.AddColumn<byte[]>(
                name: "FingerPrintImage",
                table: "Receptions",
                type: "varbinary(max)",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column deletes any bytes stored in it, so rolling back loses that data.
            migrationBuilder.DropColumn(
                name: "FingerPrintData",
                table: "Receptions");

            // Down drops the same two columns that Up adds, which returns the table to its earlier
            // shape.
            migrationBuilder.DropColumn(
                name: "FingerPrintImage",
                table: "Receptions");
        }
    }
}
