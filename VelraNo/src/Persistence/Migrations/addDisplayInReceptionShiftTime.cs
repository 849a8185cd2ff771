/*
 * Adds a non-nullable boolean DisplayInReception column to the ShiftTimes table, and removes it
 * again when the migration is rolled back.
 */
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Infrastructure;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20260701072446_add-DisplayInReception-ShiftTime")]
    public partial class addDisplayInReceptionShiftTime : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is NOT NULL, so the default of false fills it in for every row already in
            // ShiftTimes.
            migrationBuilder.AddColumn<bool>(
                name: "DisplayInReception",
                table: "ShiftTimes",
                type: "bit",
                nullable: false,
                defaultValue: false);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Reverses Up by dropping the column, so any values stored in it are lost on rollback.
            migrationBuilder.DropColumn(
                name: "DisplayInReception",
                table: "ShiftTimes");
        }
    }
}
