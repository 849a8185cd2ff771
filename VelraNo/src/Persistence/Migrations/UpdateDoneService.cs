/*
 * Entity Framework Core migration that adds a required boolean IsRetreatment column to
 * DoneServiceUsers and drops it on rollback.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20250309073629_UpdateDoneService")]
    public partial class UpdateDoneService : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Existing rows receive false through the default, which lets a NOT NULL column be
            // added to a populated table.
            migrationBuilder.AddColumn<bool>(
                name: "IsRetreatment",
                table: "DoneServiceUsers",
                type: "bit",
                nullable: false,
                defaultValue: false);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping discards stored values; reapplying Up resets every row to false.
            migrationBuilder.DropColumn(
                name: "IsRetreatment",
                table: "DoneServiceUsers");
        }
    }
}
