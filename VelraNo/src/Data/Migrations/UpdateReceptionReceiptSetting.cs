/*
 * Adds two reception-receipt columns to the CenterSettings table when applied and drops them on
 * rollback. The migration identifier attribute lets EF Core order and record it.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Data.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20240926111355_UpdateReceptionReceiptSetting")]
    public partial class UpdateReceptionReceiptSetting : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Non-nullable, so each existing row is filled with 0 when the column is added.
            migrationBuilder.AddColumn<int>(
                name: "ReceptionReceipt_PrintCount",
                table: "CenterSettings",
                type: "int",
                nullable: false,
                defaultValue: 0);

            // Nullable with no default, so existing rows hold NULL.
            migrationBuilder.AddColumn<string>(
                name: "ReceptionReceipt_PrinterName",
                table: "CenterSettings",
                type: "nvarchar(max)",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping discards stored counts, and reapplying restores 0 rather than the earlier
            // values.
            migrationBuilder.DropColumn(
                name: "ReceptionReceipt_PrintCount",
                table: "CenterSettings");

            // Removes any saved printer names along with the column.
            migrationBuilder.DropColumn(
                name: "ReceptionReceipt_PrinterName",
                table: "CenterSettings");
        }
    }
}
