/*
 * Swaps the non-unique AssistantId index on ReceptionAssistantSelecteds for a unique index on the
 * AssistantId and ReceptionId pair, so an assistant can be linked to a given reception only once;
 * Down restores the single-column index.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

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
            migrationBuilder.DropIndex(
                name: "IX_ReceptionAssistantSelecteds_AssistantId",
                table: "ReceptionAssistantSelecteds");

            // AssistantId leads the composite key, so lookups by AssistantId alone can still use
            // this index; creating it fails if rows already repeat a pair.
            migrationBuilder.CreateIndex(
                name: "IX_ReceptionAssistantSelecteds_AssistantId_ReceptionId",
                table: "ReceptionAssistantSelecteds",
                columns: new[] { "AssistantId", "ReceptionId" },
                unique: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Down reverses Up's order, after which duplicate pairs are accepted again.
            migrationBuilder.DropIndex(
                name: "IX_ReceptionAssistantSelecteds_AssistantId_ReceptionId",
                table: "ReceptionAssistantSelecteds");

            migrationBuilder.CreateIndex(
                name: "IX_ReceptionAssistantSelecteds_AssistantId",
                table: "ReceptionAssistantSelecteds",
                column: "AssistantId");
        }
    }
}
