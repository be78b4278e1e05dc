/*
 * Names a group that users are assigned to through User.RollID; RollName must be supplied, and
 * Users lists the members.
 */
namespace BookStore2.Models.EntityModel
{
	using System.Collections.Generic;
	using System.ComponentModel.DataAnnotations;

	public partial class Roll
    {
        #region getterAndSetter
		[Key]
		public int RollID { get; set; }
        [Required]
        public string RollName { get; set; }
        public virtual List<User> Users { get; set; }
		#endregion
	}
}
