/*
 * Adds a nullable self-referencing ParentId column to GeneralHealthInfoGroups so a group can point
 * at another group as its parent. Up creates the column, its index and then the foreign key; Down
 * removes them in the reverse order.
 */
#nullable disable

using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20241225122132_AddParentToGeneralHealthInfoGroup")]
    public partial class AddParentToGeneralHealthInfoGroup : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable, so existing rows get NULL and become groups with no parent, with no
            // default value needed.
            migrationBuilder.AddColumn<int>(
                name: "ParentId",
                table: "GeneralHealthInfoGroups",
                type: "int",
                nullable: true);

            // Indexes ParentId to speed lookups of a group's child groups.
            migrationBuilder.CreateIndex(
                name: "IX_GeneralHealthInfoGroups_ParentId",
                table: "GeneralHealthInfoGroups",
                column: "ParentId");

            // The principal table is the same table, so ParentId must match an existing group's Id
            // or be NULL.
            migrationBuilder.AddForeignKey(
                name: "FK_GeneralHealthInfoGroups_GeneralHealthInfoGroups_ParentId",
                table: "GeneralHealthInfoGroups",
                column: "ParentId",
                principalTable: "GeneralHealthInfoGroups",
                principalColumn: "Id");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The constraint is dropped first because it depends on the index and column removed
            // below.
            migrationBuilder.DropForeignKey(
                name: "FK_GeneralHealthInfoGroups_GeneralHealthInfoGroups_ParentId",
                table: "GeneralHealthInfoGroups");

            migrationBuilder.DropIndex(
                name: "IX_GeneralHealthInfoGroups_ParentId",
                table: "GeneralHealthInfoGroups");

            // Dropping the column discards every stored parent link.
            migrationBuilder.DropColumn(
                name: "ParentId",
                table: "GeneralHealthInfoGroups");
        }
    }
}
