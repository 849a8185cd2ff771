/*
 * Entity Framework Core migration whose Up makes no schema change and whose Down removes three
 * role-group tables in a fixed order.
 */
#nullable disable

using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    public partial class AddRoleGroup : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Down drops the two tables whose names mark them as links before RoleGroups itself.
            migrationBuilder.DropTable(
                name: "RoleGroupRoles");

            migrationBuilder.DropTable(
                name: "UserRoleGroups");

            migrationBuilder.DropTable(
                name: "RoleGroups");
        }
    }
}
