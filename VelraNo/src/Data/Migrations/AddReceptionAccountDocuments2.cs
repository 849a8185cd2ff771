/*
 * Entity Framework Core migration for ApplicationDbContext that renames one column of the
 * ReceptionAccountDocuments table from AccountDcumentId to AccountDocumentId, and Down swaps the
 * names back.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;

using Microsoft.EntityFrameworkCore.Migrations;

using VelraNo.Persistence.DataContext;



#nullable disable



namespace VelraNo.Data.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20240620104422_AddReceptionAccountDocuments2")]
    public partial class AddReceptionAccountDocuments2 : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Renaming rather than dropping and re-adding the column keeps the values already
            // stored in each row.
            migrationBuilder.RenameColumn(
                name: "AccountDcumentId",
                table: "ReceptionAccountDocuments",
                newName: "AccountDocumentId");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // This mirrors Up exactly, so rolling back restores the name that the earlier model
            // snapshot expects.
            migrationBuilder.RenameColumn(
                name: "AccountDocumentId",
                table: "ReceptionAccountDocuments",
                newName: "AccountDcumentId");
        }
    }
}
