/*
 * Adds a nullable integer AccountClassification column to the Banks table when applied, and drops
 * it again when rolled back, so Up and Down mirror each other.
 */
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Infrastructure;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20250310073550_UpdateBanks")]
    public partial class UpdateBanks : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable, so existing Banks rows take null and need no default value.
            migrationBuilder.AddColumn<int>(
                name: "AccountClassification",
                table: "Banks",
                type: "int",
                nullable: true);
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Rolling back deletes any values stored in this column.
            migrationBuilder.DropColumn(
                name: "AccountClassification",
                table: "Banks");
        }
    }
}
