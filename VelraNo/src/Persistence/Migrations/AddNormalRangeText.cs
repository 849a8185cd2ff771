/*
 * An Entity Framework Core migration tied to ApplicationDbContext; its Up method issues no schema
 * operations, so applying it leaves the database unchanged.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20250618090738_AddNormalRangeText")]
    public partial class AddNormalRangeText : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
        }

        /// <summary>
        /// Sets no state, so the migration's behavior comes only from Up.
        /// </summary>
        public AddNormalRangeText()
        {
        }
    }
}
