using Microsoft.EntityFrameworkCore.Migrations;

#pragma warning disable CS8981, IDE1006
namespace VelraNo.Data.Migrations
{
#pragma warning disable CA1707

    public partial class AddSecretaryReceptionShareAmount : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
        }
    }
}
