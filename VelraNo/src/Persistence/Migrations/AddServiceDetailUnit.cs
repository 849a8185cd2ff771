namespace VelraNo.Persistence.Migrations
{
    using Microsoft.EntityFrameworkCore.Infrastructure;
    using Microsoft.EntityFrameworkCore.Migrations;

    [DbContext(typeof(DataContext.ApplicationDbContext))]
    [Migration("20250520092418_AddServiceDetailUnit")]
    public partial class AddServiceDetailUnit : Migration {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
        }
    }
}
