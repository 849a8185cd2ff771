/*
 * Request body for creating an awareness method: a required title of at most 100 characters.
 */
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.DTOs.Requests.AwarenessMethods
{
    public class CreateAwarenessMethodDto
    {
        [Required(ErrorMessage = "وارد کردن عنوان الزامی می باشد")]
        [MaxLength(100, ErrorMessage = "عنوان نمی تواند بیشتر از 100 کاراکتر باشد")]
        public string Title { get; set; }
    }
}
