namespace VelraNo.Data.Migrations
{
    using Microsoft.EntityFrameworkCore.Infrastructure;
    using Microsoft.EntityFrameworkCore.Migrations;
    using VelraNo.Persistence.DataContext;

    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20240905073027_AddUserShareAmount")]
    public partial class AddUserShareAmount : Migration {}

}
