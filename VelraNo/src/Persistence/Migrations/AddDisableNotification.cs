using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    public partial class AddDisableNotification : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
        }
    }
}
