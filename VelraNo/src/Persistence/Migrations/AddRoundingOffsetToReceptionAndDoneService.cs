using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;
using Microsoft.EntityFrameworkCore.Infrastructure;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20250205075617_AddRoundingOffsetToReceptionAndDoneService")]
    public partial class AddRoundingOffsetToReceptionAndDoneService : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
        }
    }
}
