/*
 * Entity Framework Core migration whose rollback deletes the ServiceDetailLabNormValues and
 * LaboratoryNormLabels tables.
 */
#nullable disable

using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    public partial class AddServiceDetailLabNormValues : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Migration tooling runs Down when the database is reverted past this migration, and
            // each DropTable deletes the named table along with its rows.
            migrationBuilder.DropTable(
                name: "ServiceDetailLabNormValues");

            migrationBuilder.DropTable(
                name: "LaboratoryNormLabels");
        }

    }
}
