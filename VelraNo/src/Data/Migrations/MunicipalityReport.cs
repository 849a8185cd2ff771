using VelraNo.Persistence.DataContext;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace VelraNo.Data.Migrations
{
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20240721062743_MunicipalityReport")]
    public partial class MunicipalityReport : Migration
    {
    }
}
