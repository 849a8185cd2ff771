namespace VelraNo.Persistence.Migrations
{
    using Microsoft.EntityFrameworkCore.Infrastructure;
    using Microsoft.EntityFrameworkCore.Migrations;
    using VelraNo.Persistence.DataContext;

    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20250722111421_UpdateCenterData")]
    public partial class UpdateCenterData : Migration
    {
    }
}
