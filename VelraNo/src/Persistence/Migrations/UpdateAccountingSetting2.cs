/*
 * Entity Framework Core migration that renames one column of the CenterSettings table. Up switches
 * the column to its new name and Down switches it back, so the schema can be rolled forward or
 * back.
 */
#nullable disable

using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20241219095808_UpdateAccountingSetting2")]
    public partial class UpdateAccountingSetting2 : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Renaming in place keeps the stored values, where dropping and re-adding the column
            // would lose them.
            migrationBuilder.RenameColumn(
                name: "Accounting_AutoAddReceptionCeredAccountDocument",
                table: "CenterSettings",
                newName: "Accounting_AutoAddReceptionCredAccountDocument");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Swaps the two names from Up exactly, so reverting restores the column name the
            // earlier model expects.
            migrationBuilder.RenameColumn(
                name: "Accounting_AutoAddReceptionCredAccountDocument",
                table: "CenterSettings",
                newName: "Accounting_AutoAddReceptionCeredAccountDocument");
        }
    }
}
