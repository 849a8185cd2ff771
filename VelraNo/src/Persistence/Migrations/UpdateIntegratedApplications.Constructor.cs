/*
 * Declares an Entity Framework Core migration tied by its attributes to ApplicationDbContext, and
 * identified by its timestamp-prefixed migration id.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20250528170755_UpdateIntegratedApplications")]
    public partial class UpdateIntegratedApplications : Migration
    {
        /// <summary>
        /// Entity Framework Core's migration tooling needs a public parameterless constructor to
        /// create the migration; this one sets no state.
        /// </summary>
        public UpdateIntegratedApplications()
        {
        }
    }
}
