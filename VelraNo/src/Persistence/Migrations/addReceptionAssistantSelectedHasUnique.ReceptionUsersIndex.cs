/*
 * Adds a unique index over the ReceptionId and UsersId pair in ReceptionAssistantSelecteds, so no
 * reception can list the same user twice; Down drops that index by name.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20260704064113_add-ReceptionAssistantSelectedHasUnique")]
    public partial class addReceptionAssistantSelectedHasUnique : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Index creation fails if the table already holds a duplicate ReceptionId and UsersId
            // pair, so such rows must be removed before this migration runs.
            migrationBuilder.CreateIndex(
                name: "IX_ReceptionAssistantSelecteds_ReceptionId_UsersId",
                table: "ReceptionAssistantSelecteds",
                columns: new[] { "ReceptionId", "UsersId" },
                unique: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The name and table match those used in Up; once the index is dropped, duplicate
            // pairs are accepted again.
            migrationBuilder.DropIndex(
                name: "IX_ReceptionAssistantSelecteds_ReceptionId_UsersId",
                table: "ReceptionAssistantSelecteds");
        }
    }
}
