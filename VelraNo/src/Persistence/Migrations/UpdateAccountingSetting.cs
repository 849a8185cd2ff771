/*
 * Adds three non-nullable boolean flags to the CenterSettings table and removes them again on
 * rollback. Up and Down must name the same three columns for Down to undo Up. The attributes bind
 * this migration to ApplicationDbContext and order it among other migrations by its identifier.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20241219092627_UpdateAccountingSetting")]
    public partial class UpdateAccountingSetting : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The default of false fills every existing CenterSettings row, because a non-nullable
            // column cannot be added without a value for those rows.
            migrationBuilder.AddColumn<bool>(
                name: "Accounting_AutoAddReceptionCeredAccountDocument",
                table: "CenterSettings",
                type: "bit",
                nullable: false,
                defaultValue: false);

            migrationBuilder.AddColumn<bool>(
                name: "Accounting_AutoAddReceptionDebtAccountDocument",
                table: "CenterSettings",
                type: "bit",
                nullable: false,
                defaultValue: false);

            // This column follows the same rule, so all three flags start out off.
            migrationBuilder.AddColumn<bool>(
                name: "Accounting_AutoAddReceptionDebtSettlementAccountDocument",
                table: "CenterSettings",
                type: "bit",
                nullable: false,
                defaultValue: false);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the columns discards any stored values, and running Up again brings them
            // back only as false.
            migrationBuilder.DropColumn(
                name: "Accounting_AutoAddReceptionCeredAccountDocument",
                table: "CenterSettings");

            migrationBuilder.DropColumn(
                name: "Accounting_AutoAddReceptionDebtAccountDocument",
                table: "CenterSettings");

            migrationBuilder.DropColumn(
                name: "Accounting_AutoAddReceptionDebtSettlementAccountDocument",
                table: "CenterSettings");
        }
    }
}
