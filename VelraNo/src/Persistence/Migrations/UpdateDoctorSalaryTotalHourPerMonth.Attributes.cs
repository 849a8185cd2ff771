namespace VelraNo.Persistence.Migrations
{
    #region Usings

    using Microsoft.EntityFrameworkCore.Infrastructure;
    using Microsoft.EntityFrameworkCore.Migrations;
    using VelraNo.Persistence.DataContext;

    #endregion Usings

    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20251130074503_UpdateDoctorSalaryTotalHourPerMonth")]
    public partial class UpdateDoctorSalaryTotalHourPerMonth : Migration
    {
    }
}
