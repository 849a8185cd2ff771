using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Infrastructure;
using VelraNo.Persistence.DataContext;
#nullable disable

namespace VelraNo.Data.Migrations
{
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20240501122442_AddAccountingChecks")]
    public partial class AddAccountingChecks : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
        }

        public AddAccountingChecks()
        {
        }
    }
}
