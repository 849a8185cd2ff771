/*
 * Adds two nullable text columns to the CenterSettings table, for font sizes of reception receipts
 * and reports, and removes them again when the migration is rolled back.
 */
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    [Microsoft.EntityFrameworkCore.Infrastructure.DbContext(typeof(ApplicationDbContext))]
    [Migration("20250522045407_AddFontSizeToCenterSetting")]
    /// <inheritdoc />
    public partial class AddFontSizeToCenterSetting : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable, so existing CenterSettings rows get NULL and need no default value.
            migrationBuilder.AddColumn<string>(
                name: "ReceptionReceipt_FontSize",
                table: "CenterSettings",
                type: "nvarchar(max)",
                nullable: true);

            // Uses the same nvarchar(max) type and nullability as the receipt column.
            migrationBuilder.AddColumn<string>(
                name: "ReportFontSize",
                table: "CenterSettings",
                type: "nvarchar(max)",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Rolling back deletes any font sizes stored in these columns.
            migrationBuilder.DropColumn(
                name: "ReceptionReceipt_FontSize",
                table: "CenterSettings");

            migrationBuilder.DropColumn(
                name: "ReportFontSize",
                table: "CenterSettings");
        }
    }
}
