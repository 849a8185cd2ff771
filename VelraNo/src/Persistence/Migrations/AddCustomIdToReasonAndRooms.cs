/*
 * Entity Framework Core migration that adds a nullable integer CustomId column to the Rooms and
 * ReasonForReferences tables in Up, and drops the same two columns in Down, so rolling back
 * restores the earlier schema.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20250107102224_AddCustomIdToReasonAndRooms")]
    public partial class AddCustomIdToReasonAndRooms : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is nullable, so existing rows get NULL and no default value is needed.
            migrationBuilder.AddColumn<int>(
                name: "CustomId",
                table: "Rooms",
                type: "int",
                nullable: true);

            migrationBuilder.AddColumn<int>(
                name: "CustomId",
                table: "ReasonForReferences",
                type: "int",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the columns discards any CustomId values stored since Up ran.
            migrationBuilder.DropColumn(
                name: "CustomId",
                table: "Rooms");

            migrationBuilder.DropColumn(
                name: "CustomId",
                table: "ReasonForReferences");
        }
    }
}
