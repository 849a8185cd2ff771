/*
 * Adds three non-nullable bigint cheque columns to the AccountingSetting table when the migration
 * is applied, and drops the same three columns when it is rolled back. The attributes bind the
 * migration to ApplicationDbContext and give it an ordered id, and EF Core calls Up or Down
 * depending on the direction.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20241219095808_UpdateAccountingSetting2")]
    public partial class UpdateAccountingSetting2 : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is non-nullable, so existing AccountingSetting rows get the default 0 and
            // the add succeeds on a populated table.
            migrationBuilder.AddColumn<long>(
                name: "ChequeDebtor",
                table: "AccountingSetting",
                type: "bigint",
                maxLength: 16,
                nullable: false,
                defaultValue: 0L);

            migrationBuilder.AddColumn<long>(
                name: "RealCheque",
                table: "AccountingSetting",
                type: "bigint",
                maxLength: 16,
                nullable: false,
                defaultValue: 0L);

            migrationBuilder.AddColumn<long>(
                name: "RegularCheque",
                table: "AccountingSetting",
                type: "bigint",
                nullable: false,
                defaultValue: 0L);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping discards any values stored in these columns, so rolling back and then
            // reapplying brings them back as 0.
            migrationBuilder.DropColumn(
                name: "ChequeDebtor",
                table: "AccountingSetting");

            migrationBuilder.DropColumn(
                name: "RealCheque",
                table: "AccountingSetting");

            migrationBuilder.DropColumn(
                name: "RegularCheque",
                table: "AccountingSetting");
        }
    }
}
