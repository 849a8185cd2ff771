namespace VelraNo.Data.Migrations
{
    using Microsoft.EntityFrameworkCore;
    using Microsoft.EntityFrameworkCore.Infrastructure;
    using Microsoft.EntityFrameworkCore.Migrations;

    [DbContext(typeof(VelraNo.Persistence.DataContext.ApplicationDbContext))]
    [Migration("20231230071210_Update_Teeth")]
    public partial class Update_Teeth : Migration {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
        }
    }
}
