/*
 * Entity Framework Core migration: applying it changes no schema, while reverting it drops the
 * CustomAssistantIds and CustomSecretaryIds tables.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    public partial class AddAssistantAndSecretaryCustomId : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
        }

        /// <summary>
        /// Runs when the database is rolled back past this migration.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping a table also deletes every row in it, so rolling back loses that data.
            migrationBuilder.DropTable(
                name: "CustomAssistantIds");

            migrationBuilder.DropTable(
                name: "CustomSecretaryIds");
        }
    }
}
