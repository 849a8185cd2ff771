/*
 * Adds a nullable PacsServerAddress text column of up to 200 characters to the CenterSettings
 * table, and Down removes it again to reverse the schema change.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20251224102617_Add-PacsServerAddress-CenterSetting")]
    public partial class AddPacsServerAddressCenterSetting : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Because the column is nullable, existing CenterSettings rows need no default value
            // and keep null until an address is saved.
            migrationBuilder.AddColumn<string>(
                name: "PacsServerAddress",
                table: "CenterSettings",
                type: "nvarchar(200)",
                maxLength: 200,
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column discards any addresses already stored in it.
            migrationBuilder.DropColumn(
                name: "PacsServerAddress",
                table: "CenterSettings");
        }
    }
}
