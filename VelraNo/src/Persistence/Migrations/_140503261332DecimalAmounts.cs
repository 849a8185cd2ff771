using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;
#nullable disable

namespace VelraNo.Persistence.Migrations
{
    
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20260616102403_140503261332DecimalAmounts")]
    public partial class _140503261332DecimalAmounts : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
        }
    }
}
