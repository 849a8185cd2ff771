using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Data.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20240713072842_Update_Treatment_Add_Insurance_Contract")]
    public partial class Update_Treatment_Add_Insurance_Contract : Migration
    {
    }
}
