/*
 * Adds a nullable AccountDocumentCodingSettings text column to the CenterSettings table, and Down
 * removes it again when the migration is rolled back.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20260222085417_AddAccountDocumentCodeingSetting")]
    public partial class AddAccountDocumentCodeingSetting : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable, so existing CenterSettings rows get null rather than needing a default;
            // nvarchar(max) sets no length limit.
            migrationBuilder.AddColumn<string>(
                name: "AccountDocumentCodingSettings",
                table: "CenterSettings",
                type: "nvarchar(max)",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column discards any values stored in it since Up ran.
            migrationBuilder.DropColumn(
                name: "AccountDocumentCodingSettings",
                table: "CenterSettings");
        }
    }
}
