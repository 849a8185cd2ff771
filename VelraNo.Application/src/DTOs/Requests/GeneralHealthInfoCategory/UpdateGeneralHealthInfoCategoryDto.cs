/*
 * Update request that reuses the create fields and adds Id to name the category.
 */
namespace VelraNo.Application.DTOs.Requests.GeneralHealthInfoCategory;

public class UpdateGeneralHealthInfoCategoryDto : CreateGeneralHealthInfoCategoryDto
{
    public int Id { get; set; }
}
