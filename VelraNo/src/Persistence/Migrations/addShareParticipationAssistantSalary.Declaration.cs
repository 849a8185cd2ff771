using Microsoft.EntityFrameworkCore.Migrations;
#nullable disable

namespace VelraNo.Persistence.Migrations;

/// <inheritdoc />
public partial class addShareParticipationAssistantSalary : Migration;
