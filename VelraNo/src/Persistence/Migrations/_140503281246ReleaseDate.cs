/*
 * Schema migration that adds a nullable integer column AccountingObjectReceiverId to the
 * WareHouseReleases table in Up and removes it in Down.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;
#nullable disable

namespace VelraNo.Persistence.Migrations;

/// <inheritdoc />
[DbContext(typeof(ApplicationDbContext))]
[Migration("20260618092453_140503281246ReleaseDate")]
public partial class _140503281246ReleaseDate : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable, so existing rows get null and no default is needed; no foreign key or
            // index is created here.
            migrationBuilder.AddColumn<int>(
                name: "AccountingObjectReceiverId",
                table: "WareHouseReleases",
                type: "int",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column discards any values stored in it, so re-applying Up afterwards
            // leaves every row null.
            migrationBuilder.DropColumn(
                name: "AccountingObjectReceiverId",
                table: "WareHouseReleases");
        }
    }
