/*
 * Adds an optional link from GeneralHealthInformation rows to GeneralHealthInfoCategories, and
 * removes it again when rolled back. Up adds a nullable int column, indexes it, then ties it to
 * the category table's Id with a foreign key, while Down undoes those steps in reverse order.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20250410081316_UpdateGeneralHealthInfo3")]
    public partial class UpdateGeneralHealthInfo3 : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable, so existing rows stay valid: they get null instead of needing a real
            // category id.
            migrationBuilder.AddColumn<int>(
                name: "GeneralHealthInfoCategoryId",
                table: "GeneralHealthInformation",
                type: "int",
                nullable: true);

            migrationBuilder.CreateIndex(
                name: "IX_GeneralHealthInformation_GeneralHealthInfoCategoryId",
                table: "GeneralHealthInformation",
                column: "GeneralHealthInfoCategoryId");

            // Runs after the column exists, since the key references it.
            migrationBuilder.AddForeignKey(
                name: "FK_GeneralHealthInformation_GeneralHealthInfoCategories_GeneralHealthInfoCategoryId",
                table: "GeneralHealthInformation",
                column: "GeneralHealthInfoCategoryId",
                principalTable: "GeneralHealthInfoCategories",
                principalColumn: "Id");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The key goes first because it depends on the column.
            migrationBuilder.DropForeignKey(
                name: "FK_GeneralHealthInformation_GeneralHealthInfoCategories_GeneralHealthInfoCategoryId",
                table: "GeneralHealthInformation");

            migrationBuilder.DropIndex(
                name: "IX_GeneralHealthInformation_GeneralHealthInfoCategoryId",
                table: "GeneralHealthInformation");

            // Dropping the column discards every category assignment stored in it.
            migrationBuilder.DropColumn(
                name: "GeneralHealthInfoCategoryId",
                table: "GeneralHealthInformation");
        }
    }
}
