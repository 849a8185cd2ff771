namespace VelraNo.Data.Migrations;

using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

public partial class AddSrvCode : Migration
{
}
