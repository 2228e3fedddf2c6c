/*
 * Flat row for one menu item joined with its category title and an employee's user name and
 * nickname. It also carries the URL, icon, image, click count, type and an assigned flag.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PrinoZa.Shared.Models
{
    public class Index_Menu
    {
        public int MenuItemID { get; set; }
        /// <summary>
        /// Matches AppCategories.MenuCategoryID, and AppCategories holds lists of these rows in
        /// ItemList.
        /// </summary>
        public int MenuCategoryID { get; set; }
        public string MenuItemTitle { get; set; }
        public string MenuItemDescription { get; set; }
        public string MenuItemURL { get; set; }
        public int ClickCount { get; set; }
        public string MenuItemType { get; set; }
        public string EmpUserName { get; set; }
        public string MenuItemIcon { get; set; }
        public string MenuItemImage { get; set; }
        public bool MenuItemURLTarget { get; set; }
        public string MenuCategoryTitle { get; set; }
        public bool MIAssigned { get; set; }
        public string EmpNickName { get; set; }
    }
}
