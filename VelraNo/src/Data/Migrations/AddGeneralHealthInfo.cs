/*
 * EF Core migration whose Up step leaves the schema unchanged and whose Down step drops the
 * GeneralHealthInformations table.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace VelraNo.Data.Migrations
{
    /// <inheritdoc />
    public partial class AddGeneralHealthInfo : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Rolling back deletes the table along with all rows in it.
            migrationBuilder.DropTable(
                name: "GeneralHealthInformations");
        }
    }
}
