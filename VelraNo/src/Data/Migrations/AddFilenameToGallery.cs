using Microsoft.EntityFrameworkCore.Migrations;

namespace VelraNo.Data.Migrations
{
    /// <summary>
    /// Binds this migration to ApplicationDbContext, so EF applies it only with that context.
    /// </summary>
    [Microsoft.EntityFrameworkCore.Infrastructure.DbContext(typeof(Persistence.DataContext.ApplicationDbContext))]
    [Migration("20240708121945_AddFilenameToGallery")]
    public class AddFilenameToGallery : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable so existing gallery rows get NULL and need no default. Renaming FileName
            // also renames the column here, no longer matching databases that already applied
            // this.
            migrationBuilder.AddColumn<string>(
                name: nameof(Domain.Entities.Gallery.FileName),
                table: "Galleries",
                type: "nvarchar(max)",
                nullable: true
            );
        }

        // Down Method - This method is used to revert the changes if needed
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Remove the Filename column from the Galleries table
            migrationBuilder.DropColumn(
                name: nameof(Domain.Entities.Gallery.FileName),
                table: "Galleries"
            );
        }
    }
}
