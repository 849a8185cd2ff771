/*
 * An Entity Framework Core migration bound to ApplicationDbContext whose Up method records no
 * schema operations, so applying it only adds its identifier to the migration history.
 */
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20251211093822_UpdateDedductionAndSurplusage")]
    public partial class UpdateDedductionAndSurplusage : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
        }

        /// <summary>
        /// The constructor does nothing, so the class carries only the base Migration state.
        /// </summary>
        public UpdateDedductionAndSurplusage()
        {
        }
    }
}
