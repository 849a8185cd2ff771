using VelraNo.Persistence.DataContext;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20250511074536_UpdateGeneralHealthInformationAttributes")]
    public partial class UpdateGeneralHealthInformationAttributes : Migration
    {
    }
}
