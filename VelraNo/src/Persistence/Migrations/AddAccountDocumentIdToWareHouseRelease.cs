/*
 * Entity Framework Core migration for ApplicationDbContext that adds a nullable integer
 * AccountDocumentId column to the WareHouseReleases table when applied, and removes it when rolled
 * back.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20241202063929_AddAccountDocumentIdToWareHouseRelease")]
    public partial class AddAccountDocumentIdToWareHouseRelease : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable, so rows already in the table take NULL and no default value is needed.
            migrationBuilder.AddColumn<int>(
                name: "AccountDocumentId",
                table: "WareHouseReleases",
                type: "int",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Rolling back discards any values stored in this column.
            migrationBuilder.DropColumn(
                name: "AccountDocumentId",
                table: "WareHouseReleases");
        }
    }
}
