using Microsoft.EntityFrameworkCore.Migrations;

namespace VelraNo.Data.Migrations
{
    public partial class Payments : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
        }
    }
}
