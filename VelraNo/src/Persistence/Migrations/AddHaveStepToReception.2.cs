using VelraNo.Persistence.DataContext;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20250305200518_AddHaveStepToReception")]
    public partial class AddHaveStepToReception : Migration
    {
    }
}
