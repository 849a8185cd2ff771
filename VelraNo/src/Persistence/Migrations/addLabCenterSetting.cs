/*
 * Adds a nullable Lab text column to the CenterSettings table for ApplicationDbContext, and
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
    [Migration("20260615083136_add-Lab-CenterSetting")]
    public partial class addLabCenterSetting : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable, so existing rows get NULL and need no default value; nvarchar(max) puts no
            // length limit on the text.
            migrationBuilder.AddColumn<string>(
                name: "Lab",
                table: "CenterSettings",
                type: "nvarchar(max)",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column on rollback loses any Lab values stored since Up ran.
            migrationBuilder.DropColumn(
                name: "Lab",
                table: "CenterSettings");
        }
    }
}
