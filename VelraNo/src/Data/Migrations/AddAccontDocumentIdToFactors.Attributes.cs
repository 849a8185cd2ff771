using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Data.Migrations;

/// <inheritdoc />
[DbContext(typeof(ApplicationDbContext))]
[Migration("20240817073329_AddAccontDocumentIdToFactors")]
public partial class AddAccontDocumentIdToFactors : Migration
{

}
