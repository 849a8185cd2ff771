/*
 * Adds a nullable integer column for a per-shift base share-participation percentage to the
 * CenterSettings table, and removes it again when the migration is rolled back.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20260629054553_add-CenterShareParticipation")]
    public partial class addCenterShareParticipation : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable, so existing CenterSettings rows simply get NULL and no default value is
            // needed.
            migrationBuilder.AddColumn<int>(
                name: "ShareParticipation_BasePercentagePerShift",
                table: "CenterSettings",
                type: "int",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column discards any percentages stored in it.
            migrationBuilder.DropColumn(
                name: "ShareParticipation_BasePercentagePerShift",
                table: "CenterSettings");
        }
    }
}
