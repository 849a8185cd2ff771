/*
 * Entity Framework Core migration whose Down step drops the MaterialPackMaterial table and then
 * the MaterialPacks table.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    public partial class AddMaterialPack : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // This drop runs first, because if this table holds a foreign key to MaterialPacks,
            // dropping MaterialPacks before it would fail.
            migrationBuilder.DropTable(
                name: "MaterialPackMaterial");

            migrationBuilder.DropTable(
                name: "MaterialPacks");
        }
    }
}
