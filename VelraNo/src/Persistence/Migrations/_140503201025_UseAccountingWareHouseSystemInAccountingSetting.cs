/*
 * Adds a non-nullable bit column, Accounting_UseAccountingWareHouseSystem, to CenterSettings in Up
 * and removes it in Down, so EF Core can apply or roll back this schema change for
 * ApplicationDbContext.
 */
using VelraNo.Persistence.DataContext;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20260611065753_140503201025_UseAccountingWareHouseSystemInAccountingSetting")]
    public partial class _140503201025_UseAccountingWareHouseSystemInAccountingSetting : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The default of false fills every existing CenterSettings row, which a non-nullable
            // column needs when the table already holds data.
            migrationBuilder.AddColumn<bool>(
                name: "Accounting_UseAccountingWareHouseSystem",
                table: "CenterSettings",
                type: "bit",
                nullable: false,
                defaultValue: false);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column discards all stored flag values, so rolling back and then
            // reapplying resets every row to false.
            migrationBuilder.DropColumn(
                name: "Accounting_UseAccountingWareHouseSystem",
                table: "CenterSettings");
        }
    }
}
