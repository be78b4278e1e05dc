/*
 * Describes an account with contact details, credentials and its group, using validation
 * attributes that limit the length, characters and format each field may hold.
 */
namespace BookStore2.Models.EntityModel
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel.DataAnnotations;
	using System.ComponentModel.DataAnnotations.Schema;

	public partial class User
    {
        #region getterAndSetter
        [Key]
        public int UserID { get; set; }
        [StringLength(20, MinimumLength = 4)]
        [RegularExpression("^[a-zA-Z ]+$", ErrorMessage = "User letter only")]
        public string FullName { get; set; }
        [Required]
        [RegularExpression(@"[0-9]+", ErrorMessage = "User number only")]
        public string Phone { get; set; }
        [StringLength(12, MinimumLength = 5)]
        [RegularExpression(@"^[\S]*$", ErrorMessage = "White space is not allowed.")]
        public string Username { get; set; }
        [Required]
        [StringLength(12,MinimumLength = 4)]
        public string Password { get; set; }
        [EmailAddress(ErrorMessage = "Invalid Email Address")]
        [Required]
        public string Email { get; set; }
        [Required]
        public string Address { get; set; }
        public Nullable<bool> Sex { get; set; }
        /// <summary>
        /// Used only for form input: NotMapped keeps it out of the database, and Compare fails
        /// validation unless it equals Password.
        /// </summary>
        [NotMapped]
        [Compare("Password")]
        public string ConfirmPassword { get; set; }
        /// <summary>
        /// Non-nullable, so every user carries a RollID value and belongs to exactly one Roll.
        /// </summary>
        public int RollID { get; set; }
        public virtual Roll Roll { get; set; }
        public virtual List<Order> Orders { get; set; }
        #endregion
    }
}
