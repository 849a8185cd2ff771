/*
 * EF Core migration that renames the Receptions table's StausId column to StatusId on Up and
 * restores StausId on Down, so the two methods undo each other.
 */
#nullable disable
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20250619080204_UpdateStatusName")]
    public partial class UpdateStatusName : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // A rename keeps the column's stored values, unlike a drop and add.
            migrationBuilder.RenameColumn(
                name: "StausId",
                table: "Receptions",
                newName: "StatusId");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Mirrors Up with name and newName swapped, so a rollback restores the StausId column.
            migrationBuilder.RenameColumn(
                name: "StatusId",
                table: "Receptions",
                newName: "StausId");
        }
    }
}
