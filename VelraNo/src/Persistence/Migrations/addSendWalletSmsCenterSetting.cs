/*
 * Adds a nullable boolean SendWalletSms column to the CenterSettings table when the migration is
 * applied, and removes it again when the migration is reverted.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20251108093231_add-SendWalletSms-CenterSetting")]
    public partial class addSendWalletSmsCenterSetting : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Because the column is nullable with no default, existing rows get NULL rather than
            // false, so reading code must handle a missing value.
            migrationBuilder.AddColumn<bool>(
                name: "SendWalletSms",
                table: "CenterSettings",
                type: "bit",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Reverting drops the column along with any values stored in it.
            migrationBuilder.DropColumn(
                name: "SendWalletSms",
                table: "CenterSettings");
        }
    }
}
