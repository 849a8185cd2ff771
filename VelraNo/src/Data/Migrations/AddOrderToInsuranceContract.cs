namespace VelraNo.Data.Migrations;

using Microsoft.EntityFrameworkCore.Migrations;

using VelraNo.Persistence.DataContext;
using Microsoft.EntityFrameworkCore.Infrastructure;

public partial class AddOrderToInsuranceContract : Migration
{
}
