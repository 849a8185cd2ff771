/*
 * Links an assistant to a department, with the department's name and type, a deletion flag and the
 * assistant's personnel number in that department.
 */
using VelraNo.Shared.AppEnums;

namespace VelraNo.Application.DTOs.Responses.AssistantDepartment
{
    public class GetAssistantDepartmentDto
    {
        public int Id { get; set; }
        public int AssistantId { get; set; }
        public int DepartmentId { get; set; }
        public string DepartmentName { get; set; }
        public bool IsDelete { get; set; }
        public DepartmentType DepartmentType { get; set; }
        public string PersonnelNumber { get; set; }
    }
}
