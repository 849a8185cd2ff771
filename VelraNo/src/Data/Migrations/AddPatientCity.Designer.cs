#pragma warning disable 1591

using Microsoft.EntityFrameworkCore.Migrations;

namespace VelraNo.Data.Migrations
{
    public partial class AddPatientCity : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
        }

        public AddPatientCity()
        {
        }
    }
}
#pragma warning restore 1591
