/*
 * Entity Framework Core migration whose Up adds an optional QueueDisplayIp text column to the
 * Rooms table, and whose Down removes it again.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace VelraNo.Data.Migrations
{
    /// <inheritdoc />
    public class AddQueueDisplayIp : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Being nullable, existing rooms get NULL here and need no default value.
            migrationBuilder.AddColumn<string>(
                name: "QueueDisplayIp",
                table: "Rooms",
                type: "nvarchar(50)",
                maxLength: 50,
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Any stored values are lost when this runs.
            migrationBuilder.DropColumn(
                name: "QueueDisplayIp",
                table: "Rooms");
        }
    }
}
