/*
 * Reshapes the Sepas-related columns of the ServiceDetails table: Up drops two columns and renames
 * four others under a SepasInfo_ prefix, and Down reverses the renames and re-creates the dropped
 * columns. Renames keep each row's stored values, so the data moves with the new column name.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20251021070257_EditSepasInfo")]
    public partial class EditSepasInfo : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Dropping these two columns deletes their contents, and nothing in Up copies them
            // anywhere first.
            migrationBuilder.DropColumn(
                name: "SepasCategoryCode",
                table: "ServiceDetails");

            migrationBuilder.DropColumn(
                name: "SepasCategoryName",
                table: "ServiceDetails");

            // Each rename pairs an old column with a new name. For example, values in
            // SepasPanelCode end up in SepasInfo_LoincCode, and values in SepasLoincCode end up in
            // SepasInfo_CategoryCode, so old and new names do not line up by their wording.
            migrationBuilder.RenameColumn(
                name: "SepasPanelName",
                table: "ServiceDetails",
                newName: "SepasInfo_Name");

            migrationBuilder.RenameColumn(
                name: "SepasPanelCode",
                table: "ServiceDetails",
                newName: "SepasInfo_LoincCode");

            migrationBuilder.RenameColumn(
                name: "SepasName",
                table: "ServiceDetails",
                newName: "SepasInfo_CategoryName");

            migrationBuilder.RenameColumn(
                name: "SepasLoincCode",
                table: "ServiceDetails",
                newName: "SepasInfo_CategoryCode");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Each rename here must be the exact inverse of one in Up, or a rollback would leave
            // columns under the wrong names.
            migrationBuilder.RenameColumn(
                name: "SepasInfo_Name",
                table: "ServiceDetails",
                newName: "SepasPanelName");

            migrationBuilder.RenameColumn(
                name: "SepasInfo_LoincCode",
                table: "ServiceDetails",
                newName: "SepasPanelCode");

            migrationBuilder.RenameColumn(
                name: "SepasInfo_CategoryName",
                table: "ServiceDetails",
                newName: "SepasName");

            migrationBuilder.RenameColumn(
                name: "SepasInfo_CategoryCode",
                table: "ServiceDetails",
                newName: "SepasLoincCode");

            // The re-created columns are nullable nvarchar(200) with no default, so after a
            // rollback every existing row holds null in them.
            migrationBuilder.AddColumn<string>(
                name: "SepasCategoryCode",
                table: "ServiceDetails",
                type: "nvarchar(200)",
                maxLength: 200,
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "SepasCategoryName",
                table: "ServiceDetails",
                type: "nvarchar(200)",
                maxLength: 200,
                nullable: true);
        }
    }
}
