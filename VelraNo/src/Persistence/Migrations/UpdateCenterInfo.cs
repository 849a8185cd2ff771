#nullable disable

using Microsoft.EntityFrameworkCore.Migrations;

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    public partial class UpdateCenterInfo : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
        }
    }
}
