/*
 * Renames the Receptions table's BalanceFixed column to IsBalanceFixed going forward and back
 * again on rollback, keeping its data.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

namespace VelraNo.Persistence.Migrations
{
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20250720092000_UpdateBalanceFixedProperty")]
    public partial class UpdateBalanceFixedProperty : Migration
    {
        /// <summary>
        /// Only the column name changes, so existing values stay in place.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.RenameColumn(
                name: "BalanceFixed",
                table: "Receptions",
                newName: "IsBalanceFixed"
            );
        }

        /// <summary>
        /// Mirrors Up with the two names swapped, so Up then Down restores the original schema.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.RenameColumn(
                name: "IsBalanceFixed",
                table: "Receptions",
                newName: "BalanceFixed"
            );
        }
    }
}
