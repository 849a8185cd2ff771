/*
 * Declares an EF Core migration bound to ApplicationDbContext, identified by its timestamped
 * migration id, which orders it among other migrations.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace VelraNo.Data.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(VelraNo.Persistence.DataContext.ApplicationDbContext))]
    [Migration("20240918101821_UpdateDoctorAndAssistantSalarySetting")]
    public partial class UpdateDoctorAndAssistantSalarySetting : Migration
    {
        /// <summary>
        /// Empty and parameterless, so EF Core can instantiate the migration without arguments.
        /// </summary>
        public UpdateDoctorAndAssistantSalarySetting()
        {
        }
    }
}
