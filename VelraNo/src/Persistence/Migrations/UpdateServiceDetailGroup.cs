/*
 * Entity Framework Core migration that renames the Title column of the ServiceDetailGroups table
 * to Name when applied, and renames it back when rolled back.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20250225105207_UpdateServiceDetailGroup")]
    public partial class UpdateServiceDetailGroup : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // A rename keeps the existing values in the column, which a drop and re-add would
            // lose.
            migrationBuilder.RenameColumn(
                name: "Title",
                table: "ServiceDetailGroups",
                newName: "Name");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // This mirrors Up with the names swapped, so that a rollback finds the Name column
            // that Up created.
            migrationBuilder.RenameColumn(
                name: "Name",
                table: "ServiceDetailGroups",
                newName: "Title");
        }
    }
}
