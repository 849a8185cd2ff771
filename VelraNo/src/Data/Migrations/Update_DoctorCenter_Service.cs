/*
 * An Entity Framework Core migration for ApplicationDbContext whose Up method makes no schema
 * changes; the Migration attribute's identifier orders it among the other migrations and records
 * it in the history table.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Data.Migrations
{
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20240111105348_Update_DoctorCenter_Service")]
    public partial class Update_DoctorCenter_Service : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
        }

        /// <summary>
        /// Adds no state or setup beyond the base Migration constructor.
        /// </summary>
        public Update_DoctorCenter_Service()
        {
        }
    }
}
